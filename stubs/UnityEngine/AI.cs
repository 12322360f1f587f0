// Stand-in for Unity's navigation module (UnityEngine.AI), plain: an agent heads straight for its
// destination at its speed each frame; there is no mesh to path over.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3? destination;
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
        internal void Move()
        {
            if (!enabled || isStopped || destination == null) return;
            Vector3 d = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? destination.Value : transform.position + d.normalized * step;
        }
    }

    public sealed class NavMeshPath { }
}
