// Stand-in for Unity's navigation (UnityEngine.AI.NavMeshAgent, NavMeshPathStatus) on the open ground plane.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        Vector3 destination;
        bool hasPath;
        public Vector3 velocity { get; set; }
        // The stand-in ground has no obstacles, so every path reaches its destination.
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return hasPath = true;
        }

        // Walks straight toward the destination over the ground at speed; a disabled agent stands still.
        internal void Walk(float dt)
        {
            var d = destination - transform.position;
            d.y = 0;
            float dist = d.magnitude;
            if (!enabled || !hasPath || dist < 1e-4f)
            {
                velocity = Vector3.zero;
                return;
            }
            float step = Mathf.Min(speed * dt, dist);
            velocity = d * (step / dist / dt);
            transform.position += d * (step / dist);
            if (updateRotation)
            {
                transform.rotation = Quaternion.LookRotation(d);
            }
        }
    }
}
