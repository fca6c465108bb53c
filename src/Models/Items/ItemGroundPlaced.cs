/*
 * Base for items placed on the ground; each instance is marked selectable on construction and
 * carries a template prefab name.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemGroundPlaced:ItemBase
    {
        public string TemplatePrefab;
        public ItemGroundPlaced():base()
        {
            IsSelectable = true;
        }
    }
}
