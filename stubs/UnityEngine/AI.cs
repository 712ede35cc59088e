// Stand-in for Unity's engine (UnityEngine.AI): a NavMesh with no baked mesh, so it is open
// everywhere and has no edges: a path is the straight line, a sampled position is the point
// itself, and an agent walks straight toward its destination at its speed each frame.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        public int agentTypeID { get; set; }
        public int areaMask { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The straight line from source to target.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>Every point is on the mesh: the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up };
            return true;
        }

        /// <summary>Nothing blocks a line on an open mesh: no hit, the hit position is the target.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.zero };
            return false;
        }

        /// <summary>An open mesh has no edge.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return false;
        }

        public static NavMeshBuildSettings GetSettingsByIndex(int index) => new NavMeshBuildSettings { agentTypeID = 0 };
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        void Update()
        {
            if (!m_HasPath || isStopped) return;
            var t = transform;
            Vector3 to = m_Destination - t.position;
            if (to.sqrMagnitude > 0f)
            {
                var flat = new Vector3(to.x, 0f, to.z);
                if (flat.sqrMagnitude > 0f)
                    t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            }
            t.position = Vector3.MoveTowards(t.position, m_Destination, speed * Time.deltaTime);
            if (t.position == m_Destination) m_HasPath = false;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 size { get; set; } = Vector3.one;
    }
}
