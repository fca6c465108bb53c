/*
 * Shows a short-lived bullet-hit effect by reusing a fixed list of objects: ShowBulletHit moves
 * the first inactive one to the hit point, and a coroutine shows it for half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class BulletHitController : MonoBehaviour
    {

        public List<GameObject> BulletHits;

        public void ShowBulletHit(Vector3 pos)
        {
            // If every object in the list is already active, the hit is not shown.
            foreach (var bullet in BulletHits)
                if (!bullet.activeSelf)
                {
                    bullet.transform.position = pos;
                    StartCoroutine(ShowHitCoroutine(bullet));
                    break;
                }
        }

        IEnumerator ShowHitCoroutine(GameObject go )
        {
            go.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            go.SetActive(false);
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
