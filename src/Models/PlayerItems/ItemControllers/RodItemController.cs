/*
 * Drives a fishing rod in the player's hands. Each LateUpdate draws a line from the rod tip to a
 * point below it and probes downward for water. Over water, with the player not underwater, a
 * nearby fish opens a two-second bite window. An attack click inside that window may catch the
 * fish, which is held at the line end for about a second, flagged to be freed, and replaced by one
 * raw_sea_bream in the inventory.
 */
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.Underwater;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class RodItemController : BaseItemController
    {
        private Transform _fishingRodEnd;
        private LineRenderer _rope;

        private float _refreshTimer;
        private float _fishOnTheHookTime;

        /// <summary>
        /// End point of the line. Vector3.zero means unset, and LateUpdate then replaces it with a
        /// point 3 units below the rod tip.
        /// </summary>
        public Vector3 PrevInWaterPos { get; set; }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");

            // Only the first enable builds the line and takes the rod tip from the hands' weapon
            // placer; later enables just show the existing line again.
            if (_rope == null)
            {
                _fishingRodEnd = HandsController.WeaponPlacer.transform;
                PrevInWaterPos = Vector3.zero;
                PrepareLine();
            }

            _rope.enabled = true;
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            HandsController.SetAnimation(HandsAnimationType.Idle);
        }

        public override void AttackClicked()
        {
            base.AttackClicked();
            HandsController.SetAnimation(HandsAnimationType.Attack);
            FishSpawnController fishSC = GameManager.LevelManager.FishSpawnController;

            // Random.Range with int arguments gives 0 to 99, so values 66 to 99 pass. That means
            // 34 in 100 clicks during a bite catch the fish.
            if (fishSC.NearFish != null && _fishOnTheHookTime > 0 && fishSC.FishSpawnCount > 0 && Random.Range(0, 100) > 65)
            {
                fishSC.FishSpawnCount--;
                _fishOnTheHookTime = -1;
                // StartCoroutine runs ReleaseFish up to its first yield at once, so its read of
                // NearFish happens before NearFish is cleared two lines below.
                StartCoroutine(ReleaseFish(fishSC.NearFish));
                fishSC.NearFish.IsDead = true;
                fishSC.NearFish = null;
            }
        }

        private System.Collections.IEnumerator ReleaseFish(FishController fish)
        {
            FishSpawnController fishSpawnContr = GameManager.LevelManager.FishSpawnController;

            Transform fishTransf = fishSpawnContr.NearFish.transform;
            fishTransf.parent = _fishingRodEnd;
            fishTransf.localEulerAngles = new Vector3(-90f, 0f, 0f);

            float timerTemp = 1.0f;
            while(timerTemp > 0)
            {
                fishTransf.position = PrevInWaterPos;
                timerTemp -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            fish.IsDead = true;
            fish.NeedToBeFree = true;
            fishTransf.parent = null;
            fishTransf.position = Vector3.zero;
            fishTransf.localEulerAngles = new Vector3(0f, 0f, 0f);
            GameManager.LevelManager.Player.InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("raw_sea_bream", 1));
        }

        private void PrepareLine()
        {
            GameObject lineObject = new GameObject();
            lineObject.transform.position = Vector3.zero;
            lineObject.AddComponent<LineRenderer>();
            _rope = lineObject.GetComponent<LineRenderer>();
            _rope.material = new Material(Shader.Find("Particles/Additive"));

            Color c = new Color(0.3f, 0.3f, 0.3f, 0.5f);
            _rope.SetColors(c, c);
            _rope.SetWidth(0.025f, 0.025f);
        }

        private void LateUpdate()
        {
            if (_rope != null && _rope.enabled)
            {
                // On the first frame after PrepareLine, the line end starts 3 units below the tip
                // rather than at the world origin.
                if (PrevInWaterPos == Vector3.zero)
                    PrevInWaterPos = _fishingRodEnd.position + Vector3.down * 3f;
                
                // The line is drawn to last frame's end point before PrevInWaterPos is recomputed,
                // so a water hit found below shows on the next frame.
                _rope.SetPosition(0, _fishingRodEnd.position);
                _rope.SetPosition(1, PrevInWaterPos);

                PrevInWaterPos = _fishingRodEnd.position + Vector3.down * 3f;

                // The probe runs every frame while it keeps hitting water; a miss or a non-water
                // hit waits 2 seconds before probing again.
                if (_refreshTimer <= 0)
                {
                    Ray ray = new Ray(_fishingRodEnd.position, Vector3.down);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 3f))
                    {
                        if (hit.collider.GetComponent<WaterVolumeController>() != null && !Player.PlayerStatsController.IsUnderWater)
                        {
                            PrevInWaterPos = hit.point;
                            if (GameManager.LevelManager.FishSpawnController.NearFish != null && _fishOnTheHookTime <= 0)
                            {
                                _fishOnTheHookTime = 2f;
                                HandsController.SetAnimation(HandsAnimationType.Custom);
                            }
                            // The bite window only counts down on frames where the probe hits
                            // water, so leaving the water pauses it.
                            if (_fishOnTheHookTime > 0)
                                _fishOnTheHookTime -= Time.deltaTime;
                        }
                        else
                            _refreshTimer = 2f;
                    }
                    else
                        _refreshTimer = 2f;
                }
                else
                {
                    _refreshTimer -= Time.deltaTime;
                }
            }
        }

        protected override void OnControllerDisable()
        {
            base.OnControllerDisable();
            // The line object is only hidden here; OnDestroy removes it.
            _rope.enabled = false;
        }

        private void OnDestroy()
        {
            if(_rope != null)
                Destroy(_rope.gameObject);
        }
    }
}
