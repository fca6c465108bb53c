/*
 * Converts one placed construction object to and from JSON for saving, including its nested custom
 * objects, each of which serializes itself. Base name, id, parent id and parent placer id are read
 * without checks. Hp and CustomObjects are optional on load but always written.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionObjectSaveModel
    {
        public string Id;
        public string BaseItemName;
        public string ParentId;
        public int ParentPlacerId;
        public float Hp;
        public Vector3 Position;
        public Vector3 Rotation;
        public List<CustomConstructionObjectSaveModel> CustomObjects;

        public ConstructionObjectSaveModel(JSONObject jsonObject)
        {
            BaseItemName = jsonObject["BaseItemName"].str;
            Id = jsonObject["Id"].str;
            ParentId = jsonObject["ParentId"].str;
            // The JSON number is cast to int, dropping any fraction.
            ParentPlacerId = (int)jsonObject["ParentPlacerId"].n;
            // A missing Hp loads as 0.
            Hp = jsonObject.HasField("Hp") ? jsonObject["Hp"].n : 0f;
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            CustomObjects = new List<CustomConstructionObjectSaveModel>();
            if (jsonObject.HasField("CustomObjects"))
                foreach (var customObjectJson in jsonObject.GetField("CustomObjects").list)
                    CustomObjects.Add(new CustomConstructionObjectSaveModel(customObjectJson));
        }

        /// <summary>
        /// Leaves CustomObjects null, so it must be set before GetSerializedJson loops over it.
        /// </summary>
        public ConstructionObjectSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            var ans = new JSONObject();
            ans.AddField("BaseItemName", BaseItemName);
            ans.AddField("Id", Id);
            ans.AddField("ParentId", ParentId);
            ans.AddField("ParentPlacerId", ParentPlacerId);
            ans.AddField("Hp", Hp);
            MyJsonHelper.AddVector3(ans, Position, "Position");
            MyJsonHelper.AddVector3(ans, Rotation, "Rotation");
            // Written even when empty, so a reload always finds the field.
            var custObjJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var custObj in CustomObjects)
                custObjJsonArray.Add(custObj.GetSerializedJson());

            ans.AddField("CustomObjects", custObjJsonArray);

            return ans;
        }
    }
}
