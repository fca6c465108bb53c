/*
 * Ties a scene object to an ItemHolder and, every 60 physics steps, measures its squared distance
 * to the player, reporting itself to the player's interaction controller when close. Init supplies
 * the manager and holder directly; otherwise Start builds a holder from ItemType.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Base
{
    public class WorldItem : BaseWorldObject
    {
        public ItemHolder ItemHolder { get; set; }
        public string ItemType;
        [HideInInspector] public int GlobalId = -1;

        [HideInInspector] public float SqrDistToPlayer;

        private Transform _cachedTransform;

        private int _updateTimer;

        private void Start()
        {
            _updateTimer = 60;
            _cachedTransform = transform;
            RefreshData();
        }

        public void Init(GameManager gameManager, ItemHolder itemHolder)
        {
            GameManager = gameManager;
            ItemHolder = itemHolder;
            ItemType = itemHolder.Item.Names[0];
        }

        public void RefreshData()
        {
            // Objects placed with only ItemType get a holder of count 1 from the factory; a holder
            // already assigned by Init is kept.
            if (!string.IsNullOrEmpty(ItemType) && ItemHolder == null)
                 ItemHolder = FactoryManager.ItemHolderFactory.GetItem(ItemType, 1);
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            if (_updateTimer <= 0)
            {
                if (gameObject.activeInHierarchy)
                {
                    // Falls back to a scene lookup by name when Init was never called.
                    if (GameManager == null)
                        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
                    SqrDistToPlayer =
                        (GameManager.LevelManager.Player.CachedTransform.position - _cachedTransform.position)
                            .sqrMagnitude;
                    // Squared distance avoids a square root; 20 in squared units is a range of
                    // about 4.47 units.
                    if (SqrDistToPlayer < 20) //4.5sqr
                        GameManager.LevelManager.Player.WorldInteractionController.UpdateNearWorldItem(SqrDistToPlayer, this);
                }
                // The timer resets even when the object is inactive, so the next check waits a
                // full cycle.
                _updateTimer = 60;
            }
            _updateTimer--;
        }
    }
}
