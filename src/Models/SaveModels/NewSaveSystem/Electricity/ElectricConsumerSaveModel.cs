/*
 * Save record of an electric consumer that holds only a switch id. It writes that id to JSON with
 * its type tag and reads it back, falling back to "none" when the key is absent.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity
{
    public class ElectricConsumerSaveModel : BaseSceneSaveModel
    {
        public override SaveModelType Type { get; protected set; } = SaveModelType.ElectricConsumer;

        public string SwitchId;

        /// <summary>
        /// The "type" tag is written here, but Deserialize does not read it back.
        /// </summary>
        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", Type.ToString());
            json.AddField("SwitchId", SwitchId);
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            SwitchId = MyJsonHelper.GetStringField(json, "SwitchId", "none");
        }
    }
}
