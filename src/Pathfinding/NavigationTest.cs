using UnityEngine;

namespace Assets.Scripts.Pathfinding
{
    public class NavigationTest : MonoBehaviour
    {
        private AStarAdHocSimpleMovement navMover;

        // Start is called before the first frame update
        private void Start()
        {
            // Expects AStarAdHocSimpleMovement on this GameObject; the target is a fixed world
            // point.
            navMover = GetComponent<AStarAdHocSimpleMovement>();
            navMover.SetNewTargetPosition(new Vector3(-615.3448f, 39f, 125), true);
        }

        // Update is called once per frame
        private void Update()
        {
            
        }
    }    
}
