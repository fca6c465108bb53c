/*
 * Interactive world object that, when used, opens the dialog view named "WorldMapPanel" through
 * the game manager's display manager.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Boats
{
    public class BoatController : MonoBehaviour, IBaseInteractive
    {
        private GameManager _gameManager;
        private GameObject _worldMapPrefab;

        private UiBaseDialogView _worldMapPanel;

        public bool OneTimeUse { get; set; }
        public GameObject MainGameObject { get; set; }

        public int GlobalId { get; set; }

        private void Start()
        {
            // The game manager is looked up in Start, so a Use call before Start has run finds it
            // unset.
            _gameManager = FindObjectOfType<GameManager>();
        }

        /// <summary>
        /// The player argument is ignored and the call always reports success; IsUsing always
        /// returns false, so the boat never holds an ongoing interaction.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            _gameManager.DisplayManager.ShowDialogView("WorldMapPanel", null);
            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
