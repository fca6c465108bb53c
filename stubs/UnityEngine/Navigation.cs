// Stand-in for UnityEngine.AI (engine): agents keep their destination; nothing walks.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 dest;

        public Vector3 destination { get => dest; set => SetDestination(value); }
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }

        /// <summary>
        /// Always true; Unity returns false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            dest = target;
            return true;
        }
    }
}
