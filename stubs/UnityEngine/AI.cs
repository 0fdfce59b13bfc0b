// Stand-in for UnityEngine.AI (NavMeshAgent): written from the game's calls, not the engine.
// There is no navmesh: an agent with a destination walks straight to it over the ground plane (x and z) at speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updatePosition = true;
        public Vector3 velocity;
        public bool hasPath { get; private set; }
        // As in Unity, a path asked for is computed later (here at the frame's agent step); until then it is pending.
        public bool pathPending { get; private set; }
        Vector3 dest;
        public Vector3 destination { get { return hasPath ? dest : transform.position; } set { SetDestination(value); } }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }
        // Distance left to the destination; 0 without a path.
        public float remainingDistance { get { return hasPath ? Flat(dest - transform.position).magnitude : 0; } }

        public bool SetDestination(Vector3 target) { dest = target; pathPending = true; return true; }
        public void ResetPath() { hasPath = pathPending = false; velocity = Vector3.zero; }

        // Called once a frame (after LateUpdate) by the stand-in's frame.
        internal static void StandInStep()
        {
            foreach (var a in Object.StandInAll<NavMeshAgent>())
            {
                if (a.pathPending) { a.pathPending = false; a.hasPath = true; }
                if (!a.enabled || !a.gameObject.activeInHierarchy || !a.hasPath || !a.updatePosition) continue;
                Vector3 d = Flat(a.dest - a.transform.position);
                float step = a.speed * Time.deltaTime;
                if (d.magnitude <= 0 || step <= 0) { a.velocity = Vector3.zero; continue; }
                if (step > d.magnitude) step = d.magnitude;
                a.transform.position += d.normalized * step;
                a.velocity = d.normalized * a.speed;
                a.transform.rotation = Quaternion.LookRotation(d);
            }
        }
    }
}
