/*
 * Drives a wild animal through idle, walk, run and dead states. Each state's Update reads health,
 * distance to the player and a worry value before choosing the next state. CalculateFear raises
 * worry while the living player is within 10 units and lowers it otherwise, and OnHit cuts health
 * and adds worry, so being approached or hit pushes the animal past ReactionLevelWorry into
 * running. Movement goes through Move to the lifeform's NavigationAgent, which only acts once a
 * nonzero speed is set, so each moving state sets speed before choosing a waypoint.
 */
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.ZoneSystem;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Tools.FiniteStateMachine;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.Behaviours
{
    public class BasicLifeFormBehavior : FiniteStateMachine
    {
        #region Fields

        /// <summary>
        /// Result of casting the MonoBehaviour given to the constructor; it is null when that
        /// object is not a BasicLifeForm, and every method here dereferences it.
        /// </summary>
        protected BasicLifeForm Lifeform;

        #endregion

        #region Constructors

        public BasicLifeFormBehavior(MonoBehaviour sharedParams) :
            base(sharedParams)
        {
            Lifeform = sharedParams as BasicLifeForm;
        }

        #endregion

        #region Methods

        public virtual void Activate()
        {
            GoTo<BaseIdleState>();
        }

        public BasicLifeForm GetLifeform()
        {
            return Lifeform;
        }

        /// <summary>
        /// Squared distance below 100 means within 10 units. Worry grows by one per second of game
        /// time while the player is near, and shrinks at the same rate when the player is far or
        /// dead; the bound is checked before each step, so worry can overshoot MaxWorry or dip
        /// below zero by one frame's delta.
        /// </summary>
        public virtual void CalculateFear()
        {
            if (Lifeform.SqrDistanceToPlayer < 100f && !Lifeform.Player.PlayerStatsController.IsDead)
            {
                Lifeform.Player.WorldInteractionController.UpdateNearAnimal(Lifeform.SqrDistanceToPlayer, Lifeform);
                if (Lifeform.CurrentWorry < Lifeform.MaxWorry)
                    Lifeform.CurrentWorry += Time.deltaTime;
            }
            else
            {
                if (Lifeform.CurrentWorry > 0f)
                    Lifeform.CurrentWorry -= Time.deltaTime;
            }
        }

        public virtual void OnHit(ItemBase item, float damageCoeff)
        {
            if (CurrentState is BaseDeadState)
                return;
            // Random.Range with int arguments yields 0 to 99, so the bonus chance is 25 times luck
            // percent: with luck 0.4 the roll must be under 10, a 10% chance, and the coefficient
            // gains 2, turning a 10-point weapon at coefficient 1 into 30 damage.
            float luck = Lifeform.Player.PlayerStatsController.Skills.UpgradableStats["Luck"].GetProgressToMax();
            if (Random.Range(0, 100) < 25f * luck)
                damageCoeff += luck * 5f;
            Lifeform.Health -= item.DamagePoints * damageCoeff;
            // Each hit adds 4 worry with no cap, so one hit can lift worry past ReactionLevelWorry
            // and send an idle or walking animal into BaseRunState on its next Update.
            Lifeform.CurrentWorry += 4f;
        }

        public virtual void Move(PathTarget target)
        {
            Lifeform.NavigationAgent.GoToTarget(target);
        }

        #endregion

        #region Nested classes

        public class BaseIdleState : BaseStateOfLifeForm
        {
            #region Methods

            public override void Enter()
            {
                // Five seconds of countdown pass before the animal starts walking, unless worry
                // triggers a run first.
                Lifeform.WaitAnimationTime = 5f;
                Lifeform.NavigationAgent.SetMoveSpeed(0f);
                Lifeform.SetAnimationState("Idle");
            }

            public override void Update()
            {
                // Health is checked first, and the return keeps fear and movement logic from
                // running in the same frame after the switch to BaseDeadState.
                if (Lifeform.Health <= 0)
                {
                    GoTo<BaseDeadState>();
                    return;
                }
                Lifeform.UpdateSqrDistanceToPlayer();
                Behavior.CalculateFear();
                if (Lifeform.CurrentWorry > Lifeform.ReactionLevelWorry)
                    GoTo<BaseRunState>();
                else if (Lifeform.WaitAnimationTime > 0)
                    Lifeform.WaitAnimationTime -= Time.deltaTime;
                else
                    GoTo<BaseWalkState>();
            }

            public override void Exit()
            {
                Lifeform.NavigationAgent.GoToTarget(PathTarget.Waypoint);
            }

            #endregion
        }

        /// <summary>
        /// Terminal state: it has no Update and no transition out, and OnHit ignores hits while it
        /// is current.
        /// </summary>
        public class BaseDeadState : BaseStateOfLifeForm
        {
            #region Methods

            public override void Enter()
            {
                Lifeform.NavigationAgent.SetMoveSpeed(0f);
                Lifeform.DestroyLife();
                Lifeform.SetAnimationState("Death");
                Collider deadColl = null;
                // The reward collider comes from an AnimalColliderLink child when one exists,
                // otherwise from the first collider on the object or its children; with no
                // collider at all, no dead reward is set.
                var link = StateParams.GetComponentInChildren<AnimalColliderLink>();
                if (link != null)
                    deadColl = link.GetComponent<Collider>();
                if (deadColl == null)
                    deadColl = StateParams.GetComponentInChildren<Collider>();
                if (deadColl != null)
                    Lifeform.SetDeadReward(deadColl, true);
                if (!string.IsNullOrEmpty(Lifeform.DeadSound))
                    Lifeform.PlaySound(Lifeform.DeadSound);
                Lifeform.UpdateAchievements();
            }

            #endregion
        }

        public class BaseRunState : BaseStateOfLifeForm
        {
            #region Methods

            public override void Enter()
            {
                Lifeform.NavigationAgent.SetMoveSpeed(Lifeform.RunSpeed);
                Lifeform.SetAnimationState("Run");
                Behavior.Move(PathTarget.Waypoint);
            }

            public override void Update()
            {
                if (Lifeform.Health <= 0)
                {
                    GoTo<BaseDeadState>();
                    return;
                }
                // A stuck runner picks a fresh waypoint and keeps moving, whereas BaseWalkState
                // falls back to idle.
                if (Lifeform.NavigationAgent.CheckIsStuck())
                {
                    Behavior.Move(PathTarget.Waypoint);
                    return;
                }
                Lifeform.UpdateSqrDistanceToPlayer();
                Behavior.CalculateFear();
                // GetRemainingDistance is squared, so under 4 means within 2 units of the target;
                // the runner then picks another waypoint and keeps fleeing until worry falls to
                // ReactionLevelWorry or below.
                if (Lifeform.CurrentWorry <= Lifeform.ReactionLevelWorry)
                    GoTo<BaseIdleState>();
                else if (Lifeform.NavigationAgent.GetRemainingDistance() < 4f)
                    Behavior.Move(PathTarget.Waypoint);
            }

            #endregion
        }

        public class BaseWalkState : BaseStateOfLifeForm
        {
            #region Methods

            public override void Enter()
            {
                Lifeform.NavigationAgent.SetMoveSpeed(Lifeform.WalkSpeed);
                Lifeform.SetAnimationState("Walk");
                Behavior.Move(PathTarget.Waypoint);
            }

            public override void Update()
            {
                if (Lifeform.Health <= 0)
                {
                    GoTo<BaseDeadState>();
                    return;
                }
                if (Lifeform.NavigationAgent.CheckIsStuck())
                {
                    GoTo<BaseIdleState>();
                    return;
                }
                Lifeform.UpdateSqrDistanceToPlayer();
                Behavior.CalculateFear();
                // Coming within 2 units of the waypoint (squared distance under 4) ends the walk
                // with another idle pause.
                if (Lifeform.CurrentWorry > Lifeform.ReactionLevelWorry)
                    GoTo<BaseRunState>();
                else if (Lifeform.NavigationAgent.GetRemainingDistance() < 4f)
                    GoTo<BaseIdleState>();
            }

            #endregion
        }

        #endregion
    }
}
