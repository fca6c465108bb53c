/*
 * Bow attack action lasting 2.7 seconds; OnAttackTime fires once, on the first update where
 * CurrentActionTime exceeds 2.4.
 */
using System;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class BowAttack : BasePlayerAction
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
			this.ActionTime = 2.7f;
			this._attackTime = 2.4f;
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
