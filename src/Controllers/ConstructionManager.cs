/*
 * Tracks placed construction pieces in a list and an id-keyed dictionary, gives them a shared root
 * object, and saves or rebuilds them. Init must run before anything else, since it creates the
 * list and the root. Rebuilding first instantiates every saved piece under the root. Only then, in
 * a second pass, does it attach children to parents and restore custom objects, so a child can
 * refer to a parent that comes later in the saved list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.MultiplayerWorld;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ConstructionManager : MonoBehaviour 
    {
        private GameObject _constructionsRoot;
        /// <summary>
        /// Lookup by GetCommonId, kept in step with Constructions by PlaceObject and EraseObject.
        /// Rebuilding resolves parent links through it.
        /// </summary>
        private Dictionary<string, ConstructionObject> _constructionsIds = new Dictionary<string, ConstructionObject>();
        public List<ConstructionObject> Constructions { get; private set; }

        public GameManager GameManager;

        public void Init(GameManager gameManager)
        {
            GameManager = gameManager;
            Constructions = new List<ConstructionObject>();
            CreateConstructionsRoot();
        }

        private void CreateConstructionsRoot()
        {
            _constructionsRoot = new GameObject("ConstructionsRoot");

            Transform rootTransform = _constructionsRoot.transform;
            rootTransform.position = Vector3.zero;
            rootTransform.localRotation = Quaternion.identity;
            rootTransform.localScale = Vector3.one;
        }

        public GameObject GetConstructionsRoot()
        {
            return _constructionsRoot;
        }

        public void PlaceObject(ConstructionObject constructionObject)
        {
            Constructions.Add(constructionObject);
            // Indexer assignment, so a repeated id replaces the earlier dictionary entry while the
            // list keeps both objects.
            _constructionsIds[constructionObject.GetCommonId()] = constructionObject;
        }

        public void EraseObject(ConstructionObject constructionObject)
        {
            Constructions.Remove(constructionObject);
            _constructionsIds.Remove(constructionObject.GetCommonId());
        }

        public void SetConstructionMode(bool enable)
        {
            foreach (var construction in Constructions)
                construction.EnableConstructionMode(enable);
        }

        public List<ConstructionObjectSaveModel> GetSerializedConstructionObjects()
        {
            List<ConstructionObjectSaveModel> constructionObjects = new List<ConstructionObjectSaveModel>();
            foreach (var construction in Constructions)
            {
                constructionObjects.Add(construction.GetSerializedObject());
            }

            return constructionObjects;
        }

        /// <summary>
        /// Each model's BaseItemName must resolve to an ItemConstruction. Position and Rotation
        /// must hold at least three numbers each, and Rotation is read as Euler angles in degrees.
        /// </summary>
        public void RebuildMapConstructions(List<ConstructionObjectSaveModel> constructionObjects)
        {
            foreach (var constructionObject in constructionObjects)
            {
                var itemConstruction = FactoryManager.ItemBasePool.GetItem(constructionObject.BaseItemName) as ItemConstruction;
                Vector3 position = new Vector3(constructionObject.Position[0], constructionObject.Position[1], constructionObject.Position[2]);
                Vector3 rotation = new Vector3(constructionObject.Rotation[0], constructionObject.Rotation[1], constructionObject.Rotation[2]);
                GameObject go = GameResourcesManager.InstantiateFromReferenceGlobal(itemConstruction.Prefab, _constructionsRoot, position, Vector3.one, Quaternion.Euler(rotation));
                ConstructionObject construction = go.GetComponent<ConstructionObject>();
                // The second pass looks pieces up by the saved Id, so GetCommonId has to return
                // the Id passed in here.
                construction.Init(this, itemConstruction, constructionObject.Id);
                construction.SetMaxHp(constructionObject.Hp);
                PlaceObject(construction);
            }
            
            foreach (var constructionObject in constructionObjects)
            {
                // By this point both the child and its parent must be in the dictionary; an id
                // that is not there throws KeyNotFoundException.
                if (!string.IsNullOrEmpty(constructionObject.ParentId))
                {
                    var child = _constructionsIds[constructionObject.Id];
                    _constructionsIds[constructionObject.ParentId].Place(child, constructionObject.ParentPlacerId);
                }
                // Custom objects are restored after the parent link, and the same entry can take
                // both steps.
                if (constructionObject.CustomObjects.Count > 0)
                {
                    var child = _constructionsIds[constructionObject.Id];
                    child.PlaceCustomObjects(constructionObject.CustomObjects);
                }
            }

            // Leaves every rebuilt piece, and any earlier one, with construction mode switched
            // off.
            SetConstructionMode(false);
        }
    }
}
