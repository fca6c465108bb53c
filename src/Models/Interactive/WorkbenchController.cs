/*
 * Tells the player whether it is within reach of this workbench, checking the distance on a timer
 * instead of every frame.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
	public class WorkbenchController : MonoBehaviour, IInitializable
	{	
		Transform _cachedTransform;
		PlayerViewController _pvc;
		float _updateTimer;
		private GameManager _gameManager;
		private bool _isInitialized;
		
		public void Init(GameManager gameManager)
		{
			_cachedTransform = transform;
			_gameManager = gameManager;
			_pvc = _gameManager.LevelManager.Player;
			// The first check happens after about one second; later checks come every two seconds.
			_updateTimer = 1f;
			_isInitialized = true;
		}

		void Update()
		{
		    if (!_isInitialized)
                return;

			if (_updateTimer > 0)
				_updateTimer -= Time.deltaTime;
			else
			{
				// A squared distance under 9 means closer than 3 units, which avoids a square
				// root. The player is set or unset on every check.
				if ((_pvc.CachedTransform.position - _cachedTransform.position).sqrMagnitude < 9)
					_pvc.SetWorkbench(this);
				else
					_pvc.UnsetWorkbench(this);

				_updateTimer = 2f;
			}
		}
	}
}
