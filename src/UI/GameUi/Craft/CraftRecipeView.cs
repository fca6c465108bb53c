using System.Collections.Generic;
using Assets.Scripts.Models;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;

namespace Assets.Scripts.UI.GameUi.Craft
{
    /// <summary>
    /// Ingredients of a recipe for the chosen amount: one icon and one "have/need" label per
    /// ingredient. Icons and labels past the recipe's length are hidden.
    /// </summary>
    public class CraftRecipeView : UiBaseWidget
    {
        public List<UISprite> ResourceIcons;
        public List<UILabel> ResourceAmountLabels;

        public void SetItemRecipe(Dictionary<string, int> recipe, int amount)
        {
            var playerInventory = GameManager.LevelManager.Player.InventoryController.PlayerInventory;
            int i = 0;
            foreach (var resource in recipe)
            {
                if (i >= ResourceIcons.Count)
                    break;

                // Example: 3 wood per item, amount 2 and 4 wood in the inventory shows "4/6".
                ResourceIcons[i].gameObject.SetActive(true);
                ResourceIcons[i].spriteName = FactoryManager.ItemBasePool.GetItem(resource.Key).Icon;
                GameHelper.SetSpriteSizeByHeight(ResourceIcons[i], 80, 80);
                ResourceAmountLabels[i].text = playerInventory.GetAmountResourceByName(resource.Key) + "/" + resource.Value * amount;
                i++;
            }

            for (; i < ResourceIcons.Count; i++)
            {
                ResourceIcons[i].gameObject.SetActive(false);
                ResourceAmountLabels[i].text = string.Empty;
            }
        }
    }
}
