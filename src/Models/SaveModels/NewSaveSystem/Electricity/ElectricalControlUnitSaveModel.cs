/*
 * Save record of an electrical control unit: id, state, transform and current power consumption.
 * The record is written to JSON with a type tag, and every field except the tag is read back under
 * the same key. The id is the value the generator dialog lists and looks units up by.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity
{
    public class ElectricalControlUnitSaveModel : BaseSceneSaveModel
    {
        public override SaveModelType Type { get; protected set; } = SaveModelType.ElectricalControlUnit;

        public string Id;
        public int State;
        public Vector3 Position;
        public Vector3 Rotation;
        public float CurrentPowerConsumption;

        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", Type.ToString());
            json.AddField("Id", Id);
            // State is stored as a plain int, not an enum name.
            json.AddField("State", State);
            MyJsonHelper.AddVector3(json, Position, "Position");
            MyJsonHelper.AddVector3(json, Rotation, "Rotation");
            json.AddField("CurrentPowerConsumption", CurrentPowerConsumption);
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            // Unlike the EcuId fields of the other records, Id has no "none" fallback here.
            Id = MyJsonHelper.GetStringField(json, "Id");
            State = MyJsonHelper.GetIntField(json, "State");
            Position = MyJsonHelper.GetVector3Field(json, "Position");
            Rotation = MyJsonHelper.GetVector3Field(json, "Rotation");
            // Consumption is read as a float, so a fractional value such as 12.5 survives the
            // round trip.
            CurrentPowerConsumption = MyJsonHelper.GetFloatField(json, "CurrentPowerConsumption");
        }
    }
}
