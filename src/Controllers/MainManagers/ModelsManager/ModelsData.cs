/*
 * Loads game reference JSON into static lookup tables for items, producers, plants, animals, base
 * buildings, settings presets, shop packages and world time data. Initialize stores the
 * GameManager and then runs each loader in turn, and every loader reads its reference through that
 * manager. Because the tables are static, every instance writes into the same shared dictionaries.
 * Loaders add or overwrite by key without clearing, so a repeated run replaces entries with
 * matching keys and keeps the rest. AllItems is derived last from the per-section item tables.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.GameWorldData;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.SpecialItems;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers.ModelsManager
{
	public class ModelsData
	{
		/// <summary>
		/// Maps a section name such as "tools" or "ammo" to that section's items, each keyed by its
		/// JSON key.
		/// </summary>
		public static Dictionary<string, Dictionary<string, ItemBase>> Items = new Dictionary<string, Dictionary<string, ItemBase>>();

		/// <summary>
		/// Flat index from every name in an item's Names to the item. It is filled at the end of
		/// InitializeItems.
		/// </summary>
		public static Dictionary<string, ItemBase> AllItems = new Dictionary<string, ItemBase>();

		public static Dictionary<string, ProducerTemplate> ProducerTemplates =
			new Dictionary<string, ProducerTemplate>();

		public static Dictionary<string, AnimalTemplate> AnimalTemplates =
			new Dictionary<string, AnimalTemplate>();

		public static Dictionary<string, PlantModel> PlantTemplates =
			new Dictionary<string, PlantModel>();

		public static Dictionary<string, BaseBuildingModel> BaseBuildingModels =
			new Dictionary<string, BaseBuildingModel>();

		public static Dictionary<string, GameSettingsPreset> GameSettingsPresets =
			new Dictionary<string, GameSettingsPreset>();

		/// <summary>
		/// Filled from the "shop_items" section but kept outside Items, so shop packages never
		/// appear in AllItems.
		/// </summary>
		public static Dictionary<string, ItemShopPackageOfItems> ShopItems = new Dictionary<string, ItemShopPackageOfItems>();

		/// <summary>
		/// Stays null until InitGameWorldData runs.
		/// </summary>
		public static GameWorldTimeData GameWorldData;

		private GameManager _gameManager;

		public ModelsData()
		{
		}

		/// <summary>
		/// _gameManager must be assigned before the loaders run, since each of them reads its
		/// reference through it.
		/// </summary>
		public void Initialize(GameManager gameManager)
		{
			_gameManager = gameManager;

			InitializeItems();
			InitProducerTemplates();
			InitPlantTemplates();
			InitAnimalTemplates();
			InitBaseBuildingModels();
			InitGameSettingsPresets();
			InitGameWorldData();
		}

		public void InitializeItems()
		{
			// This loader indexes References by the string key "Items", while the other loaders
			// call GetReference with a ReferencesNames value.
			var jItems = new JSONObject(_gameManager.ReferencesManager.References["Items"]);

			// Each section follows the same pattern: convert the section object to a key/object
			// dictionary, build one item per entry with that section's GetModel, then store the
			// result under the section name. Storing a fresh dictionary replaces the whole section
			// from any earlier run.
			var jTools = MyJsonHelper.ConvertToDictStringObject(jItems["tools"]);
			var toolDict = new Dictionary<string, ItemBase>();
			foreach (var tool in jTools)
			{
				toolDict[tool.Key] = ItemTool.GetModel(tool.Value);
			}

			Items["tools"] = toolDict;

			var jFirearms = MyJsonHelper.ConvertToDictStringObject(jItems["firearms"]);
			var firearmsDict = new Dictionary<string, ItemBase>();
			foreach (var firearm in jFirearms)
			{
				firearmsDict[firearm.Key] = ItemFirearm.GetModel(firearm.Value);
			}

			Items["firearms"] = firearmsDict;

			var jAmmo = MyJsonHelper.ConvertToDictStringObject(jItems["ammo"]);
			var ammoDict = new Dictionary<string, ItemBase>();
			foreach (var ammo in jAmmo)
			{
				ammoDict[ammo.Key] = ItemAmmo.GetModel(ammo.Value);
			}

			Items["ammo"] = ammoDict;

			var jFurniture = MyJsonHelper.ConvertToDictStringObject(jItems["furniture"]);
			var furnitureDict = new Dictionary<string, ItemBase>();
			foreach (var x in jFurniture)
			{
				furnitureDict[x.Key] = ItemFurniture.GetModel(x.Value);
			}

			Items["furniture"] = furnitureDict;

			var jClothings = MyJsonHelper.ConvertToDictStringObject(jItems["clothing"]);
			var clothingsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jClothings)
			{
				clothingsDict[x.Key] = ItemClothing.GetModel(x.Value);
			}

			Items["clothing"] = clothingsDict;

			var jResources = MyJsonHelper.ConvertToDictStringObject(jItems["resources"]);
			var resourcesDict = new Dictionary<string, ItemBase>();
			foreach (var x in jResources)
			{
				resourcesDict[x.Key] = ItemResource.GetModel(x.Value);
			}

			Items["resources"] = resourcesDict;

			var jFoods = MyJsonHelper.ConvertToDictStringObject(jItems["food"]);
			var foodsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jFoods)
			{
				foodsDict[x.Key] = ItemFood.GetModel(x.Value);
			}

			Items["food"] = foodsDict;

			var jConstructions = MyJsonHelper.ConvertToDictStringObject(jItems["construction"]);
			var constructionsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jConstructions)
			{
				constructionsDict[x.Key] = ItemConstruction.GetModel(x.Value);
			}

			Items["construction"] = constructionsDict;

			var jCustomConstructions = MyJsonHelper.ConvertToDictStringObject(jItems["construction_custom"]);
			var customConstructionsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jCustomConstructions)
			{
				customConstructionsDict[x.Key] = ItemConstructionCustom.GetModel(x.Value);
			}

			Items["construction_custom"] = customConstructionsDict;

			var jConvertors = MyJsonHelper.ConvertToDictStringObject(jItems["convertors"]);
			var convertorsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jConvertors)
			{
				convertorsDict[x.Key] = ItemConvertor.GetModel(x.Value);
			}

			Items["convertors"] = convertorsDict;

			var jMedical = MyJsonHelper.ConvertToDictStringObject(jItems["medical"]);
			var medicalDict = new Dictionary<string, ItemBase>();
			foreach (var x in jMedical)
			{
				medicalDict[x.Key] = ItemMedical.GetModel(x.Value);
			}

			Items["medical"] = medicalDict;

			var jKeycards = MyJsonHelper.ConvertToDictStringObject(jItems["keycards"]);
			var keycardsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jKeycards)
			{
				keycardsDict[x.Key] = ItemKeycard.GetModel(x.Value);
			}

			Items["keycards"] = keycardsDict;

			var jLiquids = MyJsonHelper.ConvertToDictStringObject(jItems["liquids"]);
			var liquidsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jLiquids)
			{
				liquidsDict[x.Key] = ItemLiquid.GetModel(x.Value);
			}

			Items["liquids"] = liquidsDict;

			var jBlueprints = MyJsonHelper.ConvertToDictStringObject(jItems["blueprints"]);
			var blueprintsDict = new Dictionary<string, ItemBase>();
			foreach (var x in jBlueprints)
			{
				blueprintsDict[x.Key] = ItemBlueprint.GetModel(x.Value);
			}

			Items["blueprints"] = blueprintsDict;

			var jConstructionPlans = MyJsonHelper.ConvertToDictStringObject(jItems["construction_plans"]);
			var constructionPlansDict = new Dictionary<string, ItemBase>();
			foreach (var x in jConstructionPlans)
			{
				constructionPlansDict[x.Key] = ItemConstructionPlan.GetModel(x.Value);
			}

			Items["construction_plans"] = constructionPlansDict;

			// These sections are read the same way, each into its own item class.
			var sectionModels = new Dictionary<string, Func<JSONObject, ItemBase>>
			{
				{ "seeds", ItemSeed.GetModel }, { "farming", ItemFarming.GetModel }, { "fluid_cans", ItemFluidCan.GetModel },
				{ "spare_parts", ItemSparePart.GetModel }, { "decor", ItemDecor.GetModel }, { "outside", ItemOutside.GetModel },
				{ "fuel_tanks", ItemFuelTank.GetModel }, { "electric_generators", ItemElectricGenerator.GetModel },
				{ "electric_consumers", ItemElectricConsumer.GetModel }, { "workbenches", ItemWorkbench.GetModel }
			};
			// The loop stores each result under the same name it read. For example, the "seeds"
			// entries are built by ItemSeed.GetModel and become Items["seeds"].
			foreach (var section in sectionModels)
			{
				var sectionDict = new Dictionary<string, ItemBase>();
				foreach (var x in MyJsonHelper.ConvertToDictStringObject(jItems[section.Key]))
				{
					sectionDict[x.Key] = section.Value(x.Value);
				}

				Items[section.Key] = sectionDict;
			}

			// The special section is not iterated. Only the keys bow, arrow, fishing_rod and torch
			// are read, each into its own class, and any other entries are ignored.
			var jSpecials = MyJsonHelper.ConvertToDictStringObject(jItems["special"]);
			var specials = new Dictionary<string, ItemBase>();

			specials["bow"] = ItemBow.GetModel(jSpecials["bow"]);
			specials["arrow"] = ItemArrow.GetModel(jSpecials["arrow"]);
			specials["fishing_rod"] = ItemFishingRod.GetModel(jSpecials["fishing_rod"]);
			specials["torch"] = ItemTorch.GetModel(jSpecials["torch"]);

			Items["special"] = specials;

			// ShopItems is never cleared, so keys from an earlier run that are now absent remain.
			var jShopItems = MyJsonHelper.ConvertToDictStringObject(jItems["shop_items"]);
			foreach (var shopItem in jShopItems)
			{
				ShopItems[shopItem.Key] = ItemShopPackageOfItems.GetModel(shopItem.Value);
			}

			// An item with several names is reachable under each of them. If two items share a
			// name, the one visited later in Items' enumeration wins.
			foreach (var d in Items.Values)
			{
				foreach (var item in d.Values)
				{
					foreach (var itemName in item.Names)
					{
						AllItems[itemName] = item;
					}
				}
			}
		}

		/// <summary>
		/// Reads "templates" into ProducerTemplates and attaches each template's default prefab,
		/// looked up by the same key in "default_prefabs".
		/// </summary>
		public void InitProducerTemplates()
		{
			var jProducers = new JSONObject(
				_gameManager.ReferencesManager.GetReference(ReferencesNames.ProducerTemplates));

			var jTemplates = MyJsonHelper.ConvertToDictStringObject(jProducers["templates"]);
			foreach (var x in jTemplates)
			{
				ProducerTemplates[x.Key] = new ProducerTemplate(x.Value);
				// A template with no matching key gets an empty string rather than null. Example:
				// template "mill" with no default_prefabs["mill"] gets DefaultPrefab set to "".
				ProducerTemplates[x.Key].DefaultPrefab = !jProducers["default_prefabs"].HasField(x.Key)
					? string.Empty
					: jProducers["default_prefabs"][x.Key].str; 
			}
		}

		/// <summary>
		/// The plant, building and animal loaders treat the whole reference as one object of
		/// templates. Plants and buildings also pass the template key into the model.
		/// </summary>
		public void InitPlantTemplates()
		{
			var jPlants = new JSONObject(
				_gameManager.ReferencesManager.GetReference(ReferencesNames.PlantsData));
			var jTemplates = MyJsonHelper.ConvertToDictStringObject(jPlants);
			foreach (var x in jTemplates)
			{
				PlantTemplates[x.Key] = new PlantModel(x.Value, x.Key);
			}
		}

		public void InitBaseBuildingModels()
		{
			var jBuildings = new JSONObject(
				_gameManager.ReferencesManager.GetReference(ReferencesNames.BaseBuildings));
			var jTemplates = MyJsonHelper.ConvertToDictStringObject(jBuildings);
			foreach (var x in jTemplates)
			{
				BaseBuildingModels[x.Key] = new BaseBuildingModel(x.Value, x.Key);
			}
		}

		public void InitAnimalTemplates()
		{
			var jAnimals = new JSONObject(
				_gameManager.ReferencesManager.GetReference(ReferencesNames.Animals));
			var jTemplates = MyJsonHelper.ConvertToDictStringObject(jAnimals);
			foreach (var x in jTemplates)
			{
				AnimalTemplates[x.Key] = new AnimalTemplate(x.Value);
			}
		}

		public void InitGameSettingsPresets()
		{
			var jSettings = new JSONObject(
				_gameManager.ReferencesManager.GetReference(ReferencesNames.GameSettingsPresets));
			var jPresets = MyJsonHelper.ConvertToDictStringObject(jSettings);
			foreach (var x in jPresets)
			{
				// Each preset is built with an empty string as its second argument, not the JSON
				// key.
				GameSettingsPresets[x.Key] = new GameSettingsPreset(x.Value, string.Empty);
			}
		}

		/// <summary>
		/// Replaces GameWorldData with a new instance on each run.
		/// </summary>
		private void InitGameWorldData()
		{
			var jGameWorldData =
				new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.GameWorldTimeData));

			GameWorldData = new GameWorldTimeData(jGameWorldData);
		}
	}
}
