/*
 * Loads the money-shop products from a JSON reference, registers them with Unity IAP, and credits
 * in-game money when the store reports a purchase. Init runs both JSON parsers and then
 * InitializePurchasing, but only while the static store controller is still null. Unity IAP later
 * calls OnInitialized, which stores the controller and extension provider in static fields shared
 * by every instance. Only after that can InitializeCurrencyDepensiveData read localized prices,
 * and only then do BuyConsumable and RestorePurchases do more than log. ProcessPurchase matches
 * the purchased id against MoneyItems, adds money, logs analytics and reports the transaction to
 * the game server.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models;
using Assets.Scripts.Models.ShopModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Controllers.MainManagers.InApps
{
    /// <summary>
    /// Implementing IStoreListener lets Unity IAP call OnInitialized, OnInitializeFailed,
    /// ProcessPurchase and OnPurchaseFailed on this component.
    /// </summary>
    public class OihInAppController : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Filled from the "slots" object of the MoneyShop reference. Element 0 is the price
        /// baseline for the bonus calculation, and every element is registered with the store
        /// builder.
        /// </summary>
        public List<ShopItemMoneyModel> MoneyItems =
                new List<ShopItemMoneyModel>();

        /// <summary>
        /// Items maps each key of "placed_products" to its list of strings, and is replaced with a
        /// new dictionary each time it is parsed.
        /// </summary>
        public ShopDataModel ShopData = new ShopDataModel();

        /// <summary>
        /// Static and public, so it outlives a single instance; it is non-null only after
        /// OnInitialized, and Init uses it to skip parsing and store setup.
        /// </summary>
        public static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        private GameManager _gameManager;
        /// <summary>
        /// Makes the price calculation run once, and only after a store controller exists.
        /// </summary>
        private bool _moneyItemsReady;

        private static Action<bool> _restoreCallback;
        
        /// <summary>
        /// _gameManager must be set first because both parsers read references through it. The
        /// parsers must run before InitializePurchasing because the builder reads MoneyItems.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            if(m_StoreController == null)
            {
                InitializeProductsFromReferences();
                InitializeItemsProductsFromReferences();
                InitializePurchasing();
            }
        }

        public bool IsStoreControllerReady()
        {
            return m_StoreController != null;
        }

        /// <summary>
        /// Does nothing until the store is initialized, and it can be called repeatedly. MoneyItems
        /// must not be empty because element 0 is indexed directly. Example: the first item costs
        /// 0.99 for 100 money, and another costs 4.99 for 600. Ratio is about 5.04, so regAmount is
        /// about 504.04. 600 / 504.04 * 100 is about 119.03, which floors to 119, so PlusPercent
        /// becomes 19 and RegularAmount becomes 504.
        /// </summary>
        public void InitializeCurrencyDepensiveData()
        {
            if(!_moneyItemsReady)
            {
                if(m_StoreController != null)
                {
                    // Определяем первый товар, по нему вычисляем остальные
                    ShopItemMoneyModel first = MoneyItems[0];
                    // localizedPrice is a decimal, so it is converted to float to match the rest
                    // of the arithmetic.
                    float firstPrice =
                        Convert.ToSingle(
                            m_StoreController.products.WithID(
                                first.InnerName
                            ).metadata.localizedPrice
                        );
                    int firstAmount = first.MoneyToAdd.Value;

                    // The baseline item is its own reference price, so its regular amount equals
                    // its real amount and it shows no bonus.
                    first.Amount = firstAmount;
                    first.RegularAmount = firstAmount;
                    first.PlusPercent = 0;

                    foreach(ShopItemMoneyModel moneyItem in MoneyItems)
                    {
                        // A reference comparison skips only the baseline object itself.
                        if(moneyItem != first)
                        {
                            // Определяем цену товара
                            float itemPrice =
                                Convert.ToSingle(
                                    m_StoreController.products.WithID(
                                        moneyItem.InnerName
                                    ).metadata.localizedPrice
                                );

                            // Что бы такая цена "стоила" в первом
                            float ratio = itemPrice / firstPrice;
                            float regAmount = ratio * firstAmount;

                            // На сколько процентов выгоднее
                            int percentAmount =
                                Mathf.FloorToInt(
                                    (moneyItem.MoneyToAdd.Value / regAmount)
                                    * 100
                                );

                            // A result of 100 means the same value per price as the first item, so
                            // 100 is subtracted to leave only the extra percentage.
                            percentAmount -= 100;

                            moneyItem.Amount = moneyItem.MoneyToAdd.Value;
                            // The cast truncates the fractional part, for example 504.04 becomes
                            // 504.
                            moneyItem.RegularAmount = (int)regAmount;
                            moneyItem.PlusPercent = percentAmount;

                            Debug.LogWarning(moneyItem.Amount);
                            Debug.LogWarning(moneyItem.RegularAmount);
                            Debug.LogWarning(moneyItem.PlusPercent);
                        }
                    }
    
                    _moneyItemsReady = true;
                }
            }
        }

        /// <summary>
        /// Each entry under "slots" becomes one ShopItemMoneyModel appended to MoneyItems. The list
        /// is added to, not cleared, so a second call would add the items again.
        /// </summary>
        void InitializeProductsFromReferences()
        {
            string jsonString = _gameManager.ReferencesManager.
                GetReference(ReferencesNames.MoneyShop);

            Dictionary<string, JSONObject> shopDict =
                 MyJsonHelper.ConvertToDictStringObject(new JSONObject(jsonString));

            Dictionary<string, JSONObject> itemsDict = 
                MyJsonHelper.ConvertToDictStringObject(shopDict["slots"]);

            foreach(var item in itemsDict)
            {
                var moneyItem = 
                    new ShopItemMoneyModel(item.Value);

                MoneyItems.Add(moneyItem);
            }
            
        }

        /// <summary>
        /// Reads the same MoneyShop reference through the References indexer, then copies the .str
        /// of each element under every "placed_products" key into ShopData.Items.
        /// </summary>
        void InitializeItemsProductsFromReferences()
        {
            string jsonString = _gameManager.ReferencesManager.
                                    References["MoneyShop"];
            Dictionary<string, JSONObject> shopDict =
                 MyJsonHelper.ConvertToDictStringObject(new JSONObject(jsonString));

            Dictionary<string, JSONObject> placedDict =
                 MyJsonHelper.ConvertToDictStringObject(
                     shopDict["placed_products"]
                 );

            ShopData.Items =
                new Dictionary<string, List<string>>();

            foreach(var placed in placedDict)
            {
                ShopData.Items[placed.Key] = new List<string>();

                foreach(var jso in placed.Value.list)
                    ShopData.Items[placed.Key].Add(jso.str);
            }
        }

        /// <summary>
        /// Registers each MoneyItems entry under its InnerName with separate Google Play and App
        /// Store ids. It then starts asynchronous initialization, and the result arrives later in
        /// OnInitialized or OnInitializeFailed.
        /// </summary>
        public void InitializePurchasing() {
            // If we've already set up our products, we're ready to use.
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(
                        StandardPurchasingModule.Instance());

            foreach (ShopItemMoneyModel item in MoneyItems)
            {
                builder.AddProduct(
                        item.InnerName,
                        item.ProductType,
                        new IDs
                        {
                            {
                                item.GooglePlayId, GooglePlay.Name
                            },
                            {
                                item.AppStoreId, AppleAppStore.Name
                            }
                        }
                    );
            }

            UnityPurchasing.Initialize (this, builder);
        }

        /// <summary>
        /// Both references are assigned together in OnInitialized, so they are either both set or
        /// both null.
        /// </summary>
        bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyConsumable(string productId)
        {
            BuyProductID(productId);
            
        }

        /// <summary>
        /// Only starts the purchase. Its outcome comes back later through ProcessPurchase or
        /// OnPurchaseFailed. A missing, unavailable or uninitialized product is only logged.
        /// </summary>
        void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(
                        string.Format(
                            "Purchasing product asychronously: '{0}'",
                            product.definition.id
                        )
                    );

                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log(
                        "BuyProductID: FAIL. Not purchasing product," +
                        " either is not found or is not available for purchase"
                    );
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        
        /// <summary>
        /// Restoring runs only on iPhone and macOS players. Restored transactions are passed to
        /// ProcessPurchase, and the callback here only logs the result flag.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
 
                var apple = m_StoreExtensionProvider.
                        GetExtension<IAppleExtensions>();
                apple.RestoreTransactions(
                        (result) =>
                        {
                            Debug.Log (
                                "RestorePurchases continuing: " + result + 
                                ". If no further messages, no purchases available to restore."
                            );
                        }
                );
            }
            else
            {
                Debug.Log(
                    "RestorePurchases FAIL. Not supported on this platform." +
                    " Current = " + Application.platform);
            }
        }
        
        public void OnInitialized(IStoreController controller,
                                IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// The static references stay null, so IsInitialized stays false and buy and restore calls
        /// only log.
        /// </summary>
        public void OnInitializeFailed(
            InitializationFailureReason error) {
            Debug.Log(
                "OnInitializeFailed InitializationFailureReason:" + error
            );
        }

        /// <summary>
        /// The ordinal id comparison matches InnerName exactly. wasPurchased lets only the first
        /// matching item be credited, even if several share an InnerName. Complete is returned for
        /// recognized and unrecognized ids alike, which tells Unity IAP the transaction is
        /// finished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(
            PurchaseEventArgs args)
        {
            bool wasPurchased = false;
            
            foreach(ShopItemMoneyModel item in MoneyItems)
            {
                if(String.Equals(args.purchasedProduct.definition.id,
                                 item.InnerName, StringComparison.Ordinal) &&
                   !wasPurchased)
                {
                    AddCaps(item.MoneyToAdd.Value);
                    SendAnalyticsEvent(args.purchasedProduct.definition.id);
                    wasPurchased = true;
                    // Only an item that grants exactly 100000 money unlocks the Richman
                    // achievement.
                    if(item.MoneyToAdd.Value == 100000)
                        _gameManager.DataManager.SocialManager.
                            AchievementsController.
                            Unlock(AchievementType.Richman);
                }
            }

            if(!wasPurchased)
            {
                Debug.Log(
                    string.Format(
                        "ProcessPurchase: FAIL. Unrecognized product: '{0}'",
                        args.purchasedProduct.definition.id
                    )
                );
            }
            else
            {
                // The transaction id is sent only when a product matched and money was added.
                _gameManager.GameServerApi.WriteMoneyPurchase(
                    args.purchasedProduct.transactionID
                );
            }

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Reads the product's localized title from the store controller, which is already set when
        /// ProcessPurchase runs.
        /// </summary>
        private void SendAnalyticsEvent(string itemId)
        {
            var product = m_StoreController.products.WithID(itemId);

            _gameManager.DataManager.Analytics.LogEvent(
                    "Purchase",
                    product.metadata.localizedTitle,
                    "Android_" + itemId,
                    1
                );
        }

        public void OnPurchaseFailed(
            Product product, PurchaseFailureReason failureReason) {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                                    product.definition.storeSpecificId, failureReason));
        }

        /// <summary>
        /// Reads the current total, adds the amount, and writes the new total together with the
        /// amount added.
        /// </summary>
        public void AddCaps(int amount)
        {
            int caps = _gameManager.GameMoney.GetMoneyAmount();
            caps += amount;
            _gameManager.GameMoney.WriteMoney(caps, amount);
        }
    }
}
