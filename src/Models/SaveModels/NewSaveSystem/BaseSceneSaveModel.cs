/*
 * Contract for a scene save model: a type tag, plus writing itself to JSON and filling itself from
 * JSON.
 */
using System;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public abstract class BaseSceneSaveModel
    {
        public abstract SaveModelType Type { get; protected set; }
        public abstract JSONObject SerializeToJson();
        public abstract void Deserialize(JSONObject json);
    }
}
