/*
 * Activates one background camera chosen at random after deactivating every camera in the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class BackgroundCameraSelector : MonoBehaviour
    {
        public List<GameObject> Cameras;

        public void Initialize(GameManager gameManager)
        {
            foreach (GameObject obj in Cameras)
                obj.SetActive(false);
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count-1 can be chosen; the list must not be empty.
            GameObject camera = Cameras[Random.Range(0, Cameras.Count)];
			camera.SetActive(true);

        }
        
    }
}
