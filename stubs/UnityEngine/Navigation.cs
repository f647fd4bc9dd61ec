// Stand-in for the game engine (UnityEngine): navigation, old-style API. There is no baked mesh: a path
// is the straight line to the destination, and an agent walks it on the level it stands on (its height
// does not change), at its speed, turning toward where it goes.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }
    public enum NavMeshObstacleShape { Capsule = 0 }

    public class NavMeshPath
    {
        Vector3[] points = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;
        internal void Set(Vector3[] c, NavMeshPathStatus s) { points = c; status = s; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The straight line from source to target, always complete.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.Set(new[] { sourcePosition, targetPosition }, NavMeshPathStatus.PathComplete);
            return true;
        }
    }

    /// <summary>Marks a moving obstacle for the navigation mesh; holds its settings (nothing avoids it here).</summary>
    public class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Capsule;
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool carving;
    }

    /// <summary>Walks the straight line to its destination at speed, on its own level, until within stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour, IEngineTick
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;   // degrees per second
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool isStopped;

        Vector3 target;
        bool hasTarget;

        public Vector3 velocity { get; private set; }
        /// <summary>Distance to the destination on the agent's level (height ignored); 0 with no path.</summary>
        public float remainingDistance { get { return hasTarget ? Flat(target - transform.position).magnitude : 0f; } }

        /// <summary>False on an agent that is off or inactive (as when it is not on a mesh).</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            this.target = target;
            hasTarget = true;
            return true;
        }

        static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

        void IEngineTick.EngineTick(float deltaTime)
        {
            Vector3 pos = transform.position;
            Vector3 to = Flat(target - pos);
            float dist = to.magnitude;
            if (!hasTarget || isStopped || deltaTime <= 0f || dist <= stoppingDistance || dist < 1e-5f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            Vector3 next = pos + dir * Math.Min(speed * deltaTime, dist);
            velocity = (next - pos) / deltaTime;
            transform.position = next;
            if (updateRotation)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * deltaTime);
        }
    }
}
