/*
 * Defines a construction item model and builds it from a JSON object. GetModel creates the item
 * through the constructor, which places it in the Construction craft category and makes it
 * selectable. It then copies the fields shared by all items and maps the construction_type string
 * onto ConstructionObjectType. It also reads any optional placement positions.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemConstruction : ItemBase
    {
        /// <summary>
        /// Read from template_prefab, and an empty string when that key is missing.
        /// </summary>
        public string TemplatePrefab;
        public ConstructionObjectType ConstructionType;
        /// <summary>
        /// Stays null unless the JSON has a positions field, in which case it holds one vector per
        /// entry in the order given.
        /// </summary>
        public List<Vector3> Positions;

        /// <summary>
        /// The base receives null, and category and selectability are fixed here, so every item
        /// built by GetModel starts with these values.
        /// </summary>
        public ItemConstruction() : base(null)
        {
            CraftCategory = CraftCategory.Construction;
            IsSelectable = true;
        }

        public static ItemConstruction GetModel(JSONObject jsonObj)
        {
            var newItem = new ItemConstruction();
            // A missing key falls back to the default passed in: an empty string for text, zero
            // for numbers and false for flags.
            newItem.Names = MyJsonHelper.GetListStringField(jsonObj, "names");
            newItem.LocalizedName = MyJsonHelper.GetStringField(jsonObj, "localized_name", string.Empty);
            newItem.Icon = MyJsonHelper.GetStringField(jsonObj, "icon", string.Empty);
            newItem.Prefab = MyJsonHelper.GetStringField(jsonObj, "prefab", string.Empty);
            newItem.TemplatePrefab = MyJsonHelper.GetStringField(jsonObj, "template_prefab", string.Empty);

            var localizedType = MyJsonHelper.GetStringField(jsonObj, "localized_type", string.Empty);
            // LocalizedType is overwritten only when the JSON gives a non-empty value; otherwise
            // the inherited value is left as it was.
            if (!string.IsNullOrEmpty(localizedType)) newItem.LocalizedType = localizedType;
            // A new LockedInt is created for each item before its Value is set.
            newItem.ShopPrice = new LockedInt();
            newItem.ShopPrice.Value = MyJsonHelper.GetIntField(jsonObj, "shop_price", 0);
            
            newItem.CraftTime = MyJsonHelper.GetFloatField(jsonObj, "craft_time", 0f);
            newItem.CraftPointsToLearn = MyJsonHelper.GetFloatField(jsonObj, "craft_points_to_learn", 0f);
            newItem.MaxConditionPoints = MyJsonHelper.GetFloatField(jsonObj, "max_condition_points", 0f);
            newItem.NeedWorkbench = MyJsonHelper.GetBoolField(jsonObj, "need_workbench", false);

            newItem.IsStackable = MyJsonHelper.GetBoolField(jsonObj, "is_stackable", false);
            newItem.MaxInSlot = MyJsonHelper.GetIntField(jsonObj, "max_in_slot", 0);
            newItem.Recipe = MyJsonHelper.GetDictStringInt(jsonObj, "recipe");

            string constrEnumType = MyJsonHelper.GetStringField(jsonObj, "construction_type", string.Empty);
            // Matching is exact and case-sensitive, and some JSON names differ in word order from
            // the enum members, for example foundation_stairs maps to StairsFoundation. An empty
            // or unknown value matches no branch and leaves ConstructionType at its default enum
            // value.
            if (constrEnumType == "foundation") newItem.ConstructionType = ConstructionObjectType.Foundation;
            else if (constrEnumType == "wall") newItem.ConstructionType = ConstructionObjectType.Wall;
            else if (constrEnumType == "wall_window") newItem.ConstructionType = ConstructionObjectType.WallWindow;
            else if (constrEnumType == "wall_door") newItem.ConstructionType = ConstructionObjectType.WallDoor;
            else if (constrEnumType == "stairs") newItem.ConstructionType = ConstructionObjectType.Stairs;
            else if (constrEnumType == "ceiling") newItem.ConstructionType = ConstructionObjectType.Ceiling;
            else if (constrEnumType == "foundation_rounded") newItem.ConstructionType = ConstructionObjectType.FoundationRounded;

            else if (constrEnumType == "roof_edge") newItem.ConstructionType = ConstructionObjectType.RoofEdge;
            else if (constrEnumType == "roof_corner") newItem.ConstructionType = ConstructionObjectType.RoofCorner;
            else if(constrEnumType == "roof_corner_inner") newItem.ConstructionType = ConstructionObjectType.RoofCornerInner;
            else if (constrEnumType == "roof_flat") newItem.ConstructionType = ConstructionObjectType.RoofFlat;

            else if (constrEnumType == "foundation_stairs") newItem.ConstructionType = ConstructionObjectType.StairsFoundation;
            else if (constrEnumType == "foundation_stairs_triangle") newItem.ConstructionType = ConstructionObjectType.StairsFoundationTriangle;
            else if (constrEnumType == "wall_half") newItem.ConstructionType = ConstructionObjectType.WallHalf;
            else if (constrEnumType == "foundation_fence_rounded") newItem.ConstructionType = ConstructionObjectType.FoundationFenceRounded;

            // Without a positions key, Positions remains null rather than an empty list.
            if (jsonObj.HasField("positions"))
            {
                newItem.Positions = new List<Vector3>();
                var list = jsonObj["positions"].list;
                foreach (JSONObject obj in list)
                {
                    // Each entry must be an array of at least three numbers read as x, y, z, so
                    // [1, 0, 2.5] becomes Vector3(1, 0, 2.5).
                    var newVector = new Vector3(obj[0].f, obj[1].f, obj[2].f);
                    newItem.Positions.Add(newVector);
                }
            }

            return newItem;
        }
    }
}
