/*
 * Save record of a gas generator that stores only its control unit id. A missing id reads back as
 * "none", and the type tag is written but not read.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity
{
    public class GasGeneratorSaveModel : BaseSceneSaveModel
    {
        public override SaveModelType Type { get; protected set; } = SaveModelType.GasGenerator;

        public string EcuId;

        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", Type.ToString());
            json.AddField("EcuId", EcuId);
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            EcuId = MyJsonHelper.GetStringField(json, "EcuId", "none");
        }
    }
}
