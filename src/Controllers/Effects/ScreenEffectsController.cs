/*
 * Wires screen effects to the game and runs the damage effect as a coroutine. Initialize sets up
 * the blur effect and looks for a RealSunPlaceController in the scene. When one exists, it is
 * initialized and the player camera's SunShafts, if present, uses its transform as the sun.
 * Without one, sun shafts are left untouched. ShowDamageEffect restarts the damage coroutine, and
 * StopDamageEffect halts it.
 */
using System;
using System.Collections;
using Assets.Scripts.Controllers.World;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Assets.Scripts.Controllers.Effects
{
	public class ScreenEffectsController : MonoBehaviour
	{
		public BlurEffectController BlurEffect;

		private GameManager _gameManager;

		private SunShafts _sunShaftsController;

		private Coroutine _bloodAnimationCoroutine;

		public bool BloodAnimationPlayed
		{
			get;
			set;
		}

		/// <summary>
		/// Needs GameManager.LevelManager.Player already set, because the player camera is read
		/// from it.
		/// </summary>
		public void Initialize(GameManager gameManager)
		{
			this._gameManager = gameManager;
			this.BlurEffect.Initialize(this._gameManager);
			RealSunPlaceController realSunPlaceController = UnityEngine.Object.FindObjectOfType<RealSunPlaceController>();
			if (realSunPlaceController != null)
			{
				realSunPlaceController.Initialize(this._gameManager);
				this._sunShaftsController = this._gameManager.LevelManager.Player.PlayerCameraFxController.PlayerCamera.GetComponent<SunShafts>();
				if (this._sunShaftsController != null)
				{
					this._sunShaftsController.sunTransform = realSunPlaceController.transform;
				}
			}
		}

		public void ShowDamageEffect()
		{
			// The earlier coroutine is stopped only when both the played flag and the handle are
			// set; the new one starts regardless.
			if (this.BloodAnimationPlayed && this._bloodAnimationCoroutine != null)
			{
				this.BloodAnimationPlayed = false;
				base.StopCoroutine(this._bloodAnimationCoroutine);
			}
			this._bloodAnimationCoroutine = base.StartCoroutine(this.ShowDamageEffectAnimation());
		}

		public void StopDamageEffect()
		{
			if (this.BloodAnimationPlayed && this._bloodAnimationCoroutine != null)
			{
				this.BloodAnimationPlayed = false;
				base.StopCoroutine(this._bloodAnimationCoroutine);
			}
		}

		private IEnumerator ShowDamageEffectAnimation()
		{
			yield break;
		}
	}
}
