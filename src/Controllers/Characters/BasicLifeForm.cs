/*
 * Base component for creatures: it sets up animation triggers, navigation inside its spawn zone,
 * health and audio, and leaves per-frame decisions to a BasicLifeFormBehavior whose current state
 * is updated each frame. Init must run before Update, because it creates the behaviour and caches
 * the player and the transform that later calls use. Hits are passed on to the behaviour. Helper
 * methods play sounds, switch animations, turn the body into a lootable box and credit hunting
 * achievements and ratings by creature name.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.Behaviours;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.ZoneSystem;
using Assets.Scripts.Controllers.World.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters
{
    public class BasicLifeForm : BaseWorldObject
    {
        public int Id;

        public string Name;

        public float Health;

        public float MaxHealth;

        public BasicLifeFormBehavior Behaviour;

        public AudioSource EntityAudioSource;

        public string DeadSound;

        public Animator Animator;

        public List<string> AnimationStates { get; protected set; }

        public float WaitAnimationTime;

        public PlayerViewController Player;

        /// <summary>
        /// The squared distance avoids a square root; Init sets it to 1000, and it is refreshed
        /// only while the habitat zone tracks the player.
        /// </summary>
        public float SqrDistanceToPlayer;

        public float AutoAimYOffset;

        public AnimalsSpawnZone Habitat;

        public NavigationAgent NavigationAgent;

        public Transform CachedTransform;

        public float CurrentWorry;

        public float ReactionLevelWorry;

        public float MaxWorry;

        public float WalkSpeed;

        public float RunSpeed;

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);

            Animator = GetComponent<Animator>();

            AnimationStates = new List<string>();
            AnimationStates.Add("Idle");
            AnimationStates.Add("Walk");
            AnimationStates.Add("Run");
            AnimationStates.Add("Death");

            CachedTransform = transform;

            Player = GameManager.LevelManager.Player;

            NavigationAgent = gameObject.GetComponent<NavigationAgent>();
            // Habitat must be assigned before Init, because its zone API is passed to the
            // navigation agent here.
            NavigationAgent.Initialize(Habitat.ZoneApi, CachedTransform);

            SqrDistanceToPlayer = 1000F;

            CurrentWorry = 0f;

            // Health always starts at 100 from Init, whatever MaxHealth was set to beforehand.
            SetMaxHp(100f);
            Health = MaxHealth;

            EntityAudioSource = GetComponent<AudioSource>();

            // The behaviour receives this object, so it is created after the fields above are set.
            Behaviour = new BasicLifeFormBehavior( this);
        }

        private void Update()
        {
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
            // States are updated only once the habitat zone reports it is initialized.
            if (Habitat.Initialized)
                Behaviour.CurrentState.Update();
        }

        public virtual void UpdateSqrDistanceToPlayer()
        {
            if (Habitat.ZoneApi.State == NavZoneApiState.TrackPlayer)
                SqrDistanceToPlayer = (CachedTransform.position - Player.CachedTransform.position).sqrMagnitude;
        }

        public void SetAnimationState(string animState)
        {
            // Clearing every known trigger first keeps a trigger queued by an earlier call from
            // firing after the new one.
            foreach (var state in AnimationStates)
                Animator.ResetTrigger(state);

            Animator.SetTrigger(animState);
        }

        public void PlaySound(string soundName)
        {
            if (EntityAudioSource != null)
                GameManager.SoundManager.PlayWorldObjectSound(soundName, EntityAudioSource);
        }

        /// <summary>
        /// Adds an inventory box to the collider's object with 1–2 raw meat and 2–3 cloth, since
        /// int Random.Range excludes its upper bound; the box is undestroyable and, by default,
        /// unmoveable.
        /// </summary>
        public void SetDeadReward(Collider colliderObj, bool unmoveable = true)
        {
            var box = colliderObj.gameObject.AddComponent<InventoryBox>();
            box.MaxSlots = 8;
            box.InitialItems = new Dictionary<string, int>();
            box.InitialItems["raw_meat"] = Random.Range(1, 3);
            box.InitialItems["cloth"] = Random.Range(2, 4);
            box.Name = Name;

            box.Init(Player.GameManager);

            box.Undestroyable = true;

            box.Unmoveable = unmoveable;
        }

        public void DestroyLife()
        {

        }

        public void UpdateAchievements()
        {
            var socialManager = Player.GameManager.DataManager.SocialManager;
            var ratings = Player.PlayerStatsController.Ratings;
            // Names not listed here give no achievement or rating; the hunted rating rises by 1
            // for a rabbit, 2 for a deer, 3 for a boar or fox and 4 for a bear or wolf.
            switch (Name)
            {
                case "Deer":
                    socialManager.AchievementsController.Increment(AchievementType.BeginnerHunter, 1);
                    ratings.PlayerHunted += 2;
                    break;
                case "Boar":
                    socialManager.AchievementsController.Unlock(AchievementType.Hunter);
                    ratings.PlayerHunted += 3;
                    break;
                case "Bear":
                    socialManager.AchievementsController.Increment(AchievementType.ProfessionalHunter, 1);
                    ratings.PlayerHunted += 4;
                    break;
                case "Rabbit":
                    socialManager.AchievementsController.Increment(AchievementType.RabbitLover, 1);
                    ratings.PlayerHunted += 1;
                    break;
                case "Fox":
                    socialManager.AchievementsController.Unlock(AchievementType.Hunter);
                    ratings.PlayerHunted += 3;
                    break;
                case "Wolf":
                    socialManager.AchievementsController.Increment(AchievementType.ProfessionalHunter, 1);
                    ratings.PlayerHunted += 4;
                    break;
            }
        }

        public void Hit(ItemBase item, float damageCoeff)
        {
            Behaviour.OnHit(item, damageCoeff);
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public void SetMaxHp(float newHp)
        {
            MaxHealth = newHp;
        }

        public float GetMaxHp()
        {
            return MaxHealth;
        }

        public float GetHp()
        {
            return Health;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public void DestroyObject()
        {
            // Destroys only this component, not the game object it sits on.
            Destroy(this);
        }
    }
}
