/*
 * Drives the hands' Animator through triggers keyed by HandsAnimationType, and holds the weapon
 * object currently in the hands. Initialize must run first: it fetches the Animator, creates an
 * empty map and lets subclasses fill it via InitAnimations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems
{
	public class BaseHandsController : MonoBehaviour
	{
		public GameObject WeaponPlacer;

		protected Animator HandsAnimator;

		protected Dictionary<HandsAnimationType, string> Animations;

		public GameObject InstantiatedWeapon
		{
			get;
			set;
		}

		public void Initialize()
		{
			this.HandsAnimator = base.GetComponent<Animator>();
			this.Animations = new Dictionary<HandsAnimationType, string>();
			this.InitAnimations();
		}

		protected virtual void InitAnimations()
		{
		}

		public void SetAnimation(HandsAnimationType animationType)
		{
			// Types with no mapped trigger are ignored.
			if (this.Animations.ContainsKey(animationType))
			{
				// Every mapped trigger is reset first so a trigger left from an earlier call
				// cannot fire after the new one.
				foreach (string name in this.Animations.Values)
				{
					this.HandsAnimator.ResetTrigger(name);
				}
				this.HandsAnimator.SetTrigger(this.Animations[animationType]);
			}
		}

		public void ClearHands()
		{
			if (this.InstantiatedWeapon != null)
			{
				UnityEngine.Object.Destroy(this.InstantiatedWeapon);
			}
		}
	}
}
