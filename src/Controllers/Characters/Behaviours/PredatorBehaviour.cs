/*
 * Runs a predator animal as a finite-state machine with four states: idle, walking to waypoints,
 * running at the player, and attacking. Each nested state caches the behaviour and its
 * PredatorAnimal in Initialize, sets move speed and animation in Enter, and picks the next state
 * in Update. Update decides from health, the zone's navigation state, CurrentWorry and the squared
 * distance to the player. CalculateFear is the shared step that raises or decays CurrentWorry.
 * States call UpdateSqrDistanceToPlayer right before it so it reads a fresh distance. All four
 * states switch to BaseDeadState once Health is zero or below.
 */
using Assets.Scripts.Controllers.World.ZoneSystem;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Tools.FiniteStateMachine;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.Behaviours
{
	public class PredatorBehaviour : BasicLifeFormBehavior
	{
		/// <summary>
		/// Set from sharedParams with an `as` cast, so it is null when sharedParams is not a
		/// PredatorAnimal; every state reads the animal through this field.
		/// </summary>
		protected PredatorAnimal Predator;

		/// <summary>
		/// Countdown in seconds while the player is in range; each time it runs out, worry rises by
		/// half of MaxWorry and the countdown restarts at 1.
		/// </summary>
		private float _timer;

		public NavZoneApiState ZoneState
		{
			get
			{
				return this.Predator.Habitat.ZoneApi.State;
			}
		}

		public PredatorBehaviour(MonoBehaviour sharedParams) : base(sharedParams)
		{
			this.Predator = (sharedParams as PredatorAnimal);
			this._timer = 1f;
		}

		public override void Activate()
		{
			base.GoTo<PredatorBehaviour.PredatorIdleState>();
		}

		/// <summary>
		/// In range and player alive: with MaxWorry 10, worry goes 0 to 5 after about one second
		/// and 5 to 10 after another, then stops rising. It can overshoot, since 6 + 5 = 11. Out of
		/// range or player dead: worry drops by one per second of frame time while above zero.
		/// </summary>
		public override void CalculateFear()
		{
			// The squared distance is compared directly against DefaultDistanceToAttack, and a
			// dead player counts as out of range.
			if (this.Predator.SqrDistanceToPlayer < this.Predator.DefaultDistanceToAttack && !this.Predator.Player.PlayerStatsController.IsDead)
			{
				this.Predator.Player.WorldInteractionController.UpdateNearAnimal(this.Predator.SqrDistanceToPlayer, this.Predator);
				if (this.Predator.CurrentWorry < this.Predator.MaxWorry)
				{
					if (this._timer > 0f)
					{
						this._timer -= Time.deltaTime;
					}
					else
					{
						this._timer = 1f;
						this.Predator.CurrentWorry += this.Predator.MaxWorry / 2f;
					}
				}
			}
			else if (this.Predator.CurrentWorry > 0f)
			{
				this.Predator.CurrentWorry -= Time.deltaTime;
			}
		}

		public override void Move(PathTarget target)
		{
			this.Predator.NavigationAgent.GoToTarget(target);
		}

		/// <summary>
		/// Faces the player every frame, but hits only when DamageTimer runs out. It then deals
		/// DamagePerSec once and rewinds the timer. With DamageAnimTime 1.5, that is one hit every
		/// 1.5 seconds.
		/// </summary>
		private void DamagePlayer()
		{
			float deltaTime = Time.deltaTime;
			this.Predator.CachedTransform.LookAt(this.Predator.Player.CachedTransform);
			this.Predator.DamageTimer -= deltaTime;
			if (this.Predator.DamageTimer <= 0f)
			{
				this.Predator.DamageTimer = this.Predator.DamageAnimTime;
				// Attack sound is optional; an empty name skips playback but still applies damage.
				if (!string.IsNullOrEmpty(this.Predator.AttackSound))
				{
					this.Predator.PlaySound(this.Predator.AttackSound);
				}
				this.Predator.Player.MakeDamage(this.Predator.DamagePerSec);
			}
		}

		public class PredatorIdleState : BasicLifeFormBehavior.BaseIdleState
		{
			private PredatorBehaviour _behavior;

			private PredatorAnimal _animal;

			public override void Initialize()
			{
				base.Initialize();
				this._behavior = (PredatorBehaviour)base.Fsm;
				this._animal = this._behavior.Predator;
			}

			public override void Enter()
			{
				this._animal.WaitAnimationTime = this._animal.IdleTime;
				base.Lifeform.NavigationAgent.SetMoveSpeed(0f);
				this._animal.SetAnimationState("Idle");
			}

			public override void Update()
			{
				// A disabled zone freezes this state completely, skipping even the death check.
				if (this._behavior.ZoneState == NavZoneApiState.Disabled)
				{
					return;
				}
				if (this._animal.Health <= 0f)
				{
					base.GoTo<BasicLifeFormBehavior.BaseDeadState>();
					return;
				}
				// Worry is recalculated only while the zone tracks the player; otherwise it keeps
				// its last value.
				if (this._behavior.ZoneState == NavZoneApiState.TrackPlayer)
				{
					this._animal.UpdateSqrDistanceToPlayer();
					this._behavior.CalculateFear();
				}
				if (this._animal.CurrentWorry > this._animal.ReactionLevelWorry)
				{
					// A squared distance of 4 means 2 units. Closer than that goes straight to
					// attacking, otherwise the predator runs at the player.
					if (this._animal.SqrDistanceToPlayer < 4.0)
					{
						base.GoTo<PredatorBehaviour.PredatorAttackState>();
					}
					else
					{
						base.GoTo<PredatorBehaviour.PredatorRunState>();
					}
				}
				else if (this._animal.WaitAnimationTime > 0f)
				{
					this._animal.WaitAnimationTime -= Time.deltaTime;
				}
				else
				{
					base.GoTo<PredatorBehaviour.PredatorWalkState>();
				}
			}
		}

		/// <summary>
		/// Has no zone check, so distance and worry are refreshed every frame while attacking.
		/// </summary>
		public class PredatorAttackState : FsmBaseState
		{
			private PredatorBehaviour _behavior;

			private PredatorAnimal _animal;

			public override void Initialize()
			{
				base.Initialize();
				this._behavior = (PredatorBehaviour)base.Fsm;
				this._animal = this._behavior.Predator;
			}

			public override void Enter()
			{
				this._animal.NavigationAgent.SetMoveSpeed(0f);
				this._animal.SetAnimationState("Attack");
			}

			public override void Update()
			{
				if (this._animal.Health <= 0f)
				{
					base.GoTo<BasicLifeFormBehavior.BaseDeadState>();
					return;
				}
				this._animal.UpdateSqrDistanceToPlayer();
				this._behavior.CalculateFear();
				if (this._animal.CurrentWorry < this._animal.ReactionLevelWorry)
				{
					base.GoTo<PredatorBehaviour.PredatorWalkState>();
					return;
				}
				// Leaves for running only beyond squared 10 (about 3.16 units), while idle enters
				// attack only below 4, so a small retreat does not end the attack.
				if (this._animal.SqrDistanceToPlayer > 10f)
				{
					base.GoTo<PredatorBehaviour.PredatorRunState>();
					return;
				}
				this._behavior.DamagePlayer();
			}
		}

		public class PredatorRunState : BasicLifeFormBehavior.BaseRunState
		{
			private PredatorBehaviour _behavior;

			private PredatorAnimal _animal;

			/// <summary>
			/// Starts at 0, so the first repath check in this state passes immediately; afterwards
			/// the path to the player is recomputed at most once per second.
			/// </summary>
			private float _lastPathCheckTime;

			public override void Initialize()
			{
				base.Initialize();
				this._behavior = (PredatorBehaviour)base.Fsm;
				this._animal = this._behavior.Predator;
			}

			public override void Enter()
			{
				this._animal.NavigationAgent.SetMoveSpeed(this._animal.RunSpeed);
				this._animal.NavigationAgent.GoToTarget(PathTarget.Player);
				this._animal.SetAnimationState("Run");
			}

			public override void Update()
			{
				if (this._animal.Health <= 0f)
				{
					base.GoTo<BasicLifeFormBehavior.BaseDeadState>();
					return;
				}
				// Losing the tracked zone resets worry to 0; otherwise Walk's Update would see
				// high worry and switch straight back to running.
				if (this._behavior.ZoneState != NavZoneApiState.TrackPlayer)
				{
					base.GoTo<PredatorBehaviour.PredatorWalkState>();
					this._animal.CurrentWorry = 0f;
				}
				else
				{
					this._animal.UpdateSqrDistanceToPlayer();
					this._behavior.CalculateFear();
					if (this._animal.CurrentWorry < this._animal.ReactionLevelWorry)
					{
						base.GoTo<PredatorBehaviour.PredatorWalkState>();
					}
					else if (this._animal.SqrDistanceToPlayer <= 10f)
					{
						base.GoTo<PredatorBehaviour.PredatorAttackState>();
					}
					else if ((Time.time - this._lastPathCheckTime) / 1f >= 1f)
					{
						this._lastPathCheckTime = Time.time;
						this._behavior.Move(PathTarget.Player);
					}
				}
			}
		}

		/// <summary>
		/// Enter picks a new waypoint each time, so returning here from idle gives the predator a
		/// fresh destination.
		/// </summary>
		public class PredatorWalkState : BasicLifeFormBehavior.BaseWalkState
		{
			private PredatorBehaviour _behavior;

			private PredatorAnimal _animal;

			public override void Initialize()
			{
				base.Initialize();
				this._behavior = (PredatorBehaviour)base.Fsm;
				this._animal = this._behavior.Predator;
			}

			public override void Enter()
			{
				base.Lifeform.NavigationAgent.SetMoveSpeed(base.Lifeform.WalkSpeed);
				this._animal.NavigationAgent.GoToTarget(PathTarget.Waypoint);
				this._animal.SetAnimationState("Walk");
			}

			public override void Update()
			{
				if (this._behavior.ZoneState == NavZoneApiState.Disabled)
				{
					return;
				}
				if (this._animal.Health <= 0f)
				{
					base.GoTo<BasicLifeFormBehavior.BaseDeadState>();
					return;
				}
				// A stuck agent falls back to idle, which waits IdleTime and then re-enters walk
				// with a new waypoint.
				if (this._animal.NavigationAgent.CheckIsStuck())
				{
					base.GoTo<PredatorBehaviour.PredatorIdleState>();
					return;
				}
				if (this._behavior.ZoneState == NavZoneApiState.TrackPlayer)
				{
					this._animal.UpdateSqrDistanceToPlayer();
					this._behavior.CalculateFear();
				}
				// Arrival is checked before worry, so reaching the waypoint in the same frame goes
				// to idle rather than running.
				if (this._animal.NavigationAgent.GetRemainingDistance() < 4f)
				{
					base.GoTo<PredatorBehaviour.PredatorIdleState>();
				}
				else if (this._animal.CurrentWorry > this._animal.ReactionLevelWorry)
				{
					base.GoTo<PredatorBehaviour.PredatorRunState>();
				}
			}
		}
	}
}
