/*
 * Base for items held in hand: every instance starts selectable and carries the name of its
 * in-hand prefab.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.Models.Items.SpecialItems;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Models.Items
{
    public class ItemHandy:ItemBase
    {
        public string InHandPrefab;
        public ItemHandy():base()
        {
            IsSelectable = true;
        }
    }
}
