/*
 * Save record of a fuel tank: fuel amount, the control unit id and an optional inventory. All
 * three are written to JSON with a type tag and read back by key.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity
{
    public class FuelTankSaveModel : BaseSceneSaveModel
    {
        public override SaveModelType Type { get; protected set; } = SaveModelType.FuelTank;

        public int CurrentFuelAmount;
        public string EcuId;
        public InventoryBaseListSaveModel InventorySaveModel;

        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", Type.ToString());
            json.AddField("CurrentFuelAmount", CurrentFuelAmount);
            json.AddField("EcuId", EcuId);
            // A null inventory writes no key at all, which Deserialize then reads as "absent".
            if (InventorySaveModel != null)
                json.AddField("InventorySaveModel", InventorySaveModel.GetSerializedJson());
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            CurrentFuelAmount = MyJsonHelper.GetIntField(json, "CurrentFuelAmount");
            // A tank saved without a unit reads back with "none" as its EcuId.
            EcuId = MyJsonHelper.GetStringField(json, "EcuId", "none");
            // Without the key, InventorySaveModel is left at whatever it held before; on a new
            // object that is null.
            if (json.HasField("InventorySaveModel"))
                InventorySaveModel = new InventoryBaseListSaveModel(json["InventorySaveModel"]);
        }
    }
}
