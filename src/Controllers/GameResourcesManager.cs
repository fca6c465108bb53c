/*
 * Loads a table of prefab and sound resource paths from a JSON reference and provides static
 * helpers that instantiate prefabs by name. Init stores the game manager and fills the static
 * Paths and Sounds dictionaries. Every helper looks up prefab names in Paths, so they can only
 * succeed after that has run. The helpers load through Resources.Load, log an error and return
 * null when the asset is missing, and differ in how they parent and place the new instance.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class GameResourcesManager : MonoBehaviour
    {
        #region Public Fields and Properties

        /// <summary>
        /// Static, so it is shared by every instance. Keys are prefab names and values are
        /// Resources paths, filled by InitializePaths.
        /// </summary>
        public static Dictionary<string, string> Paths = new Dictionary<string, string>();

        /// <summary>
        /// Filled from the "sounds" section in the same way as Paths; nothing shown here reads it.
        /// </summary>
        public static Dictionary<string, string> Sounds = new Dictionary<string, string>();

        #endregion Public Fields and Properties


        #region Private Fields

        private GameManager _gameManager;

        #endregion Private Fields

        
        #region Public Methods and Operators

        public void Init(GameManager gameManager)
		{
			_gameManager = gameManager;
			InitializePaths();
		}

		public void InitializePaths()
		{
			// The "Paths" reference must be a JSON object with "prefabs" and "sounds" objects, and
			// each entry's string value is copied. Entries are assigned through the indexer, so a
			// repeated call overwrites keys instead of throwing.
			var mapText = _gameManager.ReferencesManager.References["Paths"];
			var refs = MyJsonHelper.ConvertToDictStringObject(new JSONObject(mapText));

			var pathsByPrefabName = MyJsonHelper.ConvertToDictStringObject(refs["prefabs"]);
			foreach (var path in pathsByPrefabName)
				Paths[path.Key] = path.Value.str;

		    var sounds = MyJsonHelper.ConvertToDictStringObject(refs["sounds"]);
		    foreach (var sound in sounds)
		        Sounds[sound.Key] = sound.Value.str;
		}
        #endregion Public Methods and Operators
        
        #region Static

    	/// <summary>
    	/// An unknown name logs an error and returns null. A known name is handed to AddChild,
    	/// which leaves parenting to NGUITools.
    	/// </summary>
    	public static GameObject AddChildFromReference(GameObject parent, string prefabName)
		{
			if (Paths.ContainsKey(prefabName))
				return AddChild(parent, Paths[prefabName]);
			else
			{
				Debug.LogError(prefabName + " not exist in path");
				return null;
			}
		}

        /// <summary>
        /// Unlike AddChildFromReference, an unknown name here returns null without logging.
        /// </summary>
        public static GameObject InstantiateFromReferenceLocal(string prefabName, GameObject parent, Vector3 localPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var res = Resources.Load<GameObject>(Paths[prefabName]);
                if (res == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var go = Instantiate(res);
                var transform = go.transform;
                // Assigning transform.parent keeps the world pose, so the local values are applied
                // afterwards to place the object relative to the parent.
                if (parent != null)
                   transform.parent = parent.transform;

                transform.localPosition = localPosition;
                transform.localScale = localScale;
                transform.localRotation = localRotation;

                return go;
            }

            return null;
        }

        /// <summary>
        /// Places the instance at the parent's origin, with unit scale and no rotation.
        /// </summary>
        public static GameObject InstantiateFromReferenceLocal(string prefabName, GameObject parent)
        {
            return InstantiateFromReferenceLocal(prefabName, parent, Vector3.zero, Vector3.one, Quaternion.identity);
        }

        public static GameObject InstantiateFromReferenceGlobal(string prefabName, GameObject parent, Vector3 globalPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var res = Resources.Load<GameObject>(Paths[prefabName]);
                if (res == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var go = Instantiate(res);
                var transform = go.transform;
                if (parent != null)
                   transform.parent = parent.transform;
                // The world position is set after parenting, so it holds regardless of the
                // parent's transform; scale and rotation stay local.
                transform.position = globalPosition;
                transform.localScale = localScale;
                transform.localRotation = localRotation;

                return go;
            }
            return null;
        }

        /// <summary>
        /// With no parent, the instance keeps the prefab's own transform and resetTransformData has
        /// no effect.
        /// </summary>
        public static GameObject InstantiateFromReference(string prefabName, GameObject parent = null, bool resetTransformData = false)
		{
			if (Paths.ContainsKey(prefabName))
			{
				var res = Resources.Load<GameObject>(Paths[prefabName]);
				if (res == null)
				{
                    Debug.LogError(prefabName + " not exist");
					return null;
				}

				var go = Instantiate(res);
			    if (parent != null)
			    {
			        var transform = go.transform;
			        transform.parent = parent.transform;
			        
                    // Without a reset, the instance keeps the world pose it had before parenting,
                    // so its local values depend on the parent.
                    if (resetTransformData)
			        {
                        transform.localScale = Vector3.one;
                        transform.localPosition = Vector3.zero;
			            transform.localRotation = Quaternion.identity;
			        }
			    }

			    return go;
			}

		    return null;
		}

        public static GameObject InstantiateFromReferenceScaleSaving(string prefabName, GameObject parent)
        {
            if (Paths.ContainsKey(prefabName))
            {
                var res = Resources.Load<GameObject>(Paths[prefabName]);
                if (res == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }

                var go = Instantiate(res);
                if (parent != null)
                {
                    var transform = go.transform;
                    // The prefab's local scale is captured before reparenting, because keeping the
                    // world pose under a scaled parent changes localScale. It is restored
                    // afterwards, while position and rotation are zeroed.
                    var scale = transform.localScale;

                    transform.parent = parent.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    transform.localScale = scale;
                }

                return go;
            }

            return null;
        }

		public static GameObject LoadPrefabFromReference(string prefabName)
		{
			// Paths is indexed directly here, so an unknown name throws KeyNotFoundException
			// instead of logging.
			var res = Resources.Load<GameObject>(Paths[prefabName]);
			if (res == null)
			{
				Debug.LogError(prefabName + " not exist");
				return null;
			}
			return res;
		}

		private static GameObject AddChild(GameObject parent, string pathToPrefab)
		{
			var prefab = Resources.Load<GameObject>(pathToPrefab);
			if (prefab == null)
			{
				Debug.LogError(pathToPrefab + " not exist");
				return null;
			}
			return NGUITools.AddChild(parent, prefab);
		}
        #endregion

    }
}
