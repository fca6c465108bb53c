/*
 * Hand attack action lasting 1.3 seconds; OnAttackTime fires once, on the first update where
 * CurrentActionTime exceeds 1.
 */
using System;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class HandAttack : BasePlayerAction
	{
		public Action OnAttackTime;

		private float _attackTime;

		/// <summary>
		/// Guards the callback so it fires at most once per instance.
		/// </summary>
		private bool _attacked;

		public override void Init()
		{
			base.Init();
			this.ActionTime = 1.3f;
			this._attackTime = 1f;
			this.CurrentActionTime = 0f;
		}

		public override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);
			if (!this._attacked && this.CurrentActionTime > this._attackTime)
			{
				this._attacked = true;
				if (this.OnAttackTime != null)
				{
					this.OnAttackTime();
				}
			}
		}
	}
}
