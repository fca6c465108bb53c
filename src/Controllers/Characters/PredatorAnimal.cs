/*
 * Sets up a predator creature on top of BasicLifeForm and hands its per-frame logic to a
 * PredatorBehaviour state machine. Init must run first: it caches the animator, transform, player
 * and navigation agent, registers five animation state names, then builds the behaviour. Until
 * Init runs, OnUpdate does nothing because Behaviour is null.
 */
using Assets.Scripts.Controllers.Characters.Behaviours;
using Assets.Scripts.Controllers.World.ZoneSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters
{
    public class PredatorAnimal : BasicLifeForm
    {
        public float DamagePerSec;
        public float DamageAnimTime;
        public string AttackSound;
        public float DamageTimer;
        public float IdleTime;
        public float DefaultDistanceToAttack = 400f;
        private float _currentDistanceToAttack;

        protected override void OnUpdate()
        {
            if (Behaviour != null)
                Behaviour.CurrentState.Update();
        }

        public override void UpdateSqrDistanceToPlayer()
        {
            // Squared distance skips the square root, so any threshold compared against it must be
            // squared too.
            SqrDistanceToPlayer = (CachedTransform.position - Player.CachedTransform.position).sqrMagnitude;
        }

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);

            Animator = GetComponent<Animator>();
            AnimationStates = new List<string>
            {
                "Idle",
                "Walk",
                "Run",
                "Attack",
                "Death"
            };
            CachedTransform = transform;
            Player = GameManager.LevelManager.Player;
            NavigationAgent = gameObject.GetComponent<NavigationAgent>();
            Behaviour = new PredatorBehaviour(this);
            NavigationAgent.Initialize(this);

            // Placeholder value that holds until the first UpdateSqrDistanceToPlayer call.
            SqrDistanceToPlayer = 1000f;

            CurrentWorry = 0f;
        }


    }
}
