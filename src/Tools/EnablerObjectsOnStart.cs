using UnityEngine;

namespace Assets.Scripts.Tools
{
    public class EnablerObjectsOnStart : MonoBehaviour
    {
        // Start is called before the first frame update
        private void Start()
        {
            // true also finds markers on inactive objects, which are the ones needing activation.
            var items = GetComponentsInChildren<EnableObjectOnStartMarker>(true);

            foreach (var item in items)
            {
                item.gameObject.SetActive(true);
            }
        }
    }    
}
