// Stand-in for UnityEngine.AI (engine): agents keep their destination; nothing walks.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 dest;

        public Vector3 destination { get => dest; set => SetDestination(value); }
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;

        public bool SetDestination(Vector3 target)
        {
            dest = target;
            hasPath = true;
            return true;
        }

        /// <summary>Moves the transform to the position.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}
