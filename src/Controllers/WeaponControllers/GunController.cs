/*
 * Drives a gun's shot flash and reload timer as coroutines on the weapon object. Initialize must
 * be given the owning player before a reload completes, because the finished reload is reported to
 * that player's equipment controller. A shot made during a reload stops the pending reload, so
 * ReloadFinished is not called for it.
 */
using System.Collections;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.WeaponControllers
{
    public class GunController : MonoBehaviour
    {
        public GameObject FireEffect;
        private PlayerViewController _pvc;
        private Coroutine _reloadCoroutine;
        private bool _reloadStarted;

        public void Initialize(PlayerViewController player)
        {
            _pvc = player;
        }

        public void MakeShotEffect()
        {
            if (_reloadStarted)
            {
                _reloadStarted = false;
                StopCoroutine(_reloadCoroutine);
            }
            StartCoroutine(AnimCoroutine());
        }
        IEnumerator AnimCoroutine()
        {
            FireEffect.SetActive(true);
            // The flash object stays active for 0.05 seconds before being hidden again.
            yield return new WaitForSeconds(0.05f);
            FireEffect.SetActive(false);
        }

        IEnumerator ReloadCoroutine(float reloadTime)
        {
            // StartCoroutine runs the body up to the first yield at once, so the flag is already
            // true when ReloadWeapon returns and a following shot can cancel it.
            _reloadStarted = true;
            yield return new WaitForSeconds(reloadTime);
            _reloadStarted = false;
            OnReloadFinished();
        }

        public void ReloadWeapon(float reloadTime)
        {
            _reloadCoroutine = StartCoroutine(ReloadCoroutine(reloadTime));
        }

        public void OnReloadFinished()
        {
            _pvc.PlayerEquipmentController.ReloadFinished();
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
