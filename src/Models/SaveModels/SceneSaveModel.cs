/*
 * Holds everything saved for one scene: construction objects, ground items, garden beds, cars and
 * typed base save models. The JSON constructor fills each list from an array field.
 * GetSerializedJson writes the same field names back, so both must change together for saves to
 * keep loading. Base save models are stored under "baseSaveModels", and on load each one's "type"
 * string selects the concrete class.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.Electricity;

namespace Assets.Scripts.Models.SaveModels
{
    public class SceneSaveModel
    {
        public string SceneName;
        public List<ConstructionObjectSaveModel> ConstructionObjects;

        public List<GroundItemSaveModel> GroundItems;
        public List<GardenBedSaveModel> GardenBeds;
        public List<CarSaveModel> Cars;
        public List<BaseSceneSaveModel> BaseSaveModels;
        
        /// <summary>
        /// All five lists are created before any field is read. A missing field therefore leaves an
        /// empty list rather than null, and every field is optional.
        /// </summary>
        public SceneSaveModel(JSONObject sceneSaveJsonObject, string sceneName)
        {
            SceneName = sceneName;
            ConstructionObjects = new List<ConstructionObjectSaveModel>();
            GroundItems = new List<GroundItemSaveModel>();
            GardenBeds = new List<GardenBedSaveModel>();
            Cars = new List<CarSaveModel>();
            BaseSaveModels = new List<BaseSceneSaveModel>();
            if (sceneSaveJsonObject.HasField("ConstructionObjects"))
            {
                foreach (JSONObject constructionObjectJson in sceneSaveJsonObject["ConstructionObjects"].list)
                {
                    ConstructionObjectSaveModel constructionObject =
                        new ConstructionObjectSaveModel(constructionObjectJson);
                    ConstructionObjects.Add(constructionObject);
                }
            }

            if (sceneSaveJsonObject.HasField("GroundItems"))
            {
                foreach (JSONObject groundItemObjectJson in sceneSaveJsonObject["GroundItems"].list)
                {
                    GroundItemSaveModel groundItemObject = new GroundItemSaveModel(groundItemObjectJson);
                    GroundItems.Add(groundItemObject);
                }
            }

            if (sceneSaveJsonObject.HasField("GardenBeds"))
            {
                foreach (JSONObject gardenBedJson in sceneSaveJsonObject["GardenBeds"].list)
                {
                    GardenBedSaveModel gardenBed = new GardenBedSaveModel(gardenBedJson);
                    GardenBeds.Add(gardenBed);
                }
            }

            if (sceneSaveJsonObject.HasField("Cars"))
            {
                foreach (JSONObject carJson in sceneSaveJsonObject["Cars"].list)
                {
                    CarSaveModel car = new CarSaveModel(carJson);
                    Cars.Add(car);
                }
            }

            // This key is lower camel case, unlike the other four, and GetSerializedJson writes
            // the same spelling.
            if (sceneSaveJsonObject.HasField("baseSaveModels"))
            {
                foreach (JSONObject baseSaveModelJson in sceneSaveJsonObject["baseSaveModels"].list)
                {
                    // This Enum.Parse overload is case sensitive. A name that is not a
                    // SaveModelType member throws and stops the whole scene from loading. A member
                    // with no case below is skipped, so its data is dropped.
                    var type = (SaveModelType) System.Enum.Parse(typeof(SaveModelType), baseSaveModelJson["type"].str);
                    switch (type)
                    {
                        case SaveModelType.ElectricalControlUnit:
                            // Each case creates an empty model and lets it read its own fields
                            // from the same JSON object.
                            var electricalControlUnitSave = new ElectricalControlUnitSaveModel();
                            electricalControlUnitSave.Deserialize(baseSaveModelJson);
                            BaseSaveModels.Add(electricalControlUnitSave);
                            break;
                        case SaveModelType.ElectricConsumer:
                            var electricConsumerSaveModel = new ElectricConsumerSaveModel();
                            electricConsumerSaveModel.Deserialize(baseSaveModelJson);
                            BaseSaveModels.Add(electricConsumerSaveModel);
                            break;
                        case SaveModelType.ElectricSwitch:
                            var electricSwitchSaveModel = new ElectricSwitchSaveModel();
                            electricSwitchSaveModel.Deserialize(baseSaveModelJson);
                            BaseSaveModels.Add(electricSwitchSaveModel);
                            break;
                        case SaveModelType.FuelTank:
                            var fuelTankSave = new FuelTankSaveModel();
                            fuelTankSave.Deserialize(baseSaveModelJson);
                            BaseSaveModels.Add(fuelTankSave);
                            break;
                        case SaveModelType.GasGenerator:
                            var gasGeneratorSaveModel = new GasGeneratorSaveModel();
                            gasGeneratorSaveModel.Deserialize(baseSaveModelJson);
                            BaseSaveModels.Add(gasGeneratorSaveModel);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves every list null. All of them must be assigned before GetSerializedJson, whose
        /// loops would otherwise throw.
        /// </summary>
        public SceneSaveModel()
        {
        }

        /// <summary>
        /// Every array is written even when it is empty, so a reload always finds all five fields.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject sceneSaveJsonObject = new JSONObject();
            JSONObject constructionsObjectJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (ConstructionObjectSaveModel constructionObjectSave in ConstructionObjects)
            {
                constructionsObjectJsonArray.Add(constructionObjectSave.GetSerializedJson());
            }
            sceneSaveJsonObject.AddField("ConstructionObjects", constructionsObjectJsonArray);
            
            JSONObject groundItemsJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (GroundItemSaveModel groundItemSave in GroundItems)
            {
                groundItemsJsonArray.Add(groundItemSave.GetSerializedJson());
            }
            sceneSaveJsonObject.AddField("GroundItems", groundItemsJsonArray);
            
            JSONObject gardenBedsJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (GardenBedSaveModel gardenBedSave in GardenBeds)
            {
                gardenBedsJsonArray.Add(gardenBedSave.GetSerializedJson());
            }
            sceneSaveJsonObject.AddField("GardenBeds", gardenBedsJsonArray);
            
            JSONObject carsJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (CarSaveModel carSaveModel in Cars)
            {
                carsJsonArray.Add(carSaveModel.GetSerializedJson());
            }
            sceneSaveJsonObject.AddField("Cars", carsJsonArray);

            JSONObject baseSceneSaveModelsJsonArray = new JSONObject(JSONObject.Type.ARRAY);
            foreach (BaseSceneSaveModel baseSaveModel in BaseSaveModels)
            {
                // Base models serialize through SerializeToJson; the other models use
                // GetSerializedJson.
                baseSceneSaveModelsJsonArray.Add(baseSaveModel.SerializeToJson());
            }
            sceneSaveJsonObject.AddField("baseSaveModels", baseSceneSaveModelsJsonArray);
            
            return sceneSaveJsonObject;
        }
    }
}
