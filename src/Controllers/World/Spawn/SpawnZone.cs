/*
 * Base component for spawn zones. Init stores the game manager, hides the zone's mesh, picks up
 * the ZoneApi on the same object and then calls SpawnObjects, which is empty here and meant for
 * subclasses to override.
 */
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class SpawnZone : MonoBehaviour
    {
        #region Protected Fields and Properties

        protected GameManager GameManager;

        protected ZoneApi ZoneApi { get; set; }

        #endregion Protected Fields and Properties
        
        
        #region Public Methods

        public virtual void Init(GameManager gameManager)
        {
            GameManager = gameManager;
            // The object must carry a MeshRenderer, or this line throws.
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            ZoneApi = gameObject.GetComponent<ZoneApi>();
            SpawnObjects();
        }

        #endregion Public Methods


        #region Protected Methods

        protected virtual void SpawnObjects()
        {
        }

        #endregion Protected Methods

    }
}
