/*
 * Save record of an electric switch: its transform, item name, link id, on/off state and control
 * unit id. The record round-trips through JSON by key, so a key renamed in one method must be
 * renamed in the other. The type tag is written but not read back.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity
{
    public class ElectricSwitchSaveModel : BaseSceneSaveModel
    {
        public override SaveModelType Type { get; protected set; } = SaveModelType.ElectricSwitch;

        public Vector3 Position;
        public Vector3 Rotation;
        public string ItemName;
        public string LinedId;
        public bool State;
        public string EcuId;

        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", Type.ToString());
            // Each vector goes under its own key and is read back by GetVector3Field with that
            // same key.
            MyJsonHelper.AddVector3(json, Position, "Position");
            MyJsonHelper.AddVector3(json, Rotation, "Rotation");
            json.AddField("ItemName", ItemName);
            json.AddField("LinedId", LinedId);
            json.AddField("State", State);
            json.AddField("EcuId", EcuId);
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            Position = MyJsonHelper.GetVector3Field(json, "Position");
            Rotation = MyJsonHelper.GetVector3Field(json, "Rotation");
            // Only EcuId gets an explicit "none" fallback; ItemName and LinedId take the helper's
            // default when missing.
            ItemName = MyJsonHelper.GetStringField(json, "ItemName");
            LinedId = MyJsonHelper.GetStringField(json, "LinedId");
            State = MyJsonHelper.GetBoolField(json, "State");
            EcuId = MyJsonHelper.GetStringField(json, "EcuId", "none");
        }
    }
}
