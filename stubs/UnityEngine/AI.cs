// Stand-in for the Unity engine: nav mesh agent walking straight to its destination,
// NavMeshSurface/Data, and the Assertions/Serialization namespaces
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    /// <summary>
    /// The engine also defines PathPartial (1); here a path is always complete or invalid.
    /// </summary>
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }
    /// <summary>
    /// The engine's MedQualityObstacleAvoidance (2) and GoodQualityObstacleAvoidance (3) are
    /// missing.
    /// </summary>
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, HighQualityObstacleAvoidance = 4 }

    public sealed class NavMeshData : Object
    {
    }

    public class NavMeshSurface : Behaviour
    {
        public NavMeshData navMeshData { get; set; }
    }

    /// <summary>
    /// Walks its transform in a straight line toward the destination at its speed, every frame,
    /// until within the stopping distance.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour, ITicking
    {
        [NonSerialized] Vector3 m_destination;
        [NonSerialized] bool m_hasPath;
        [NonSerialized] Vector3 m_velocity;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        /// <summary>
        /// Always false here, while the engine can report a path as pending for some frames after
        /// SetDestination.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath => m_hasPath;
        public NavMeshPathStatus pathStatus => m_hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
        /// <summary>
        /// Arrived (within float error of its stopping point), it reports no more than the stopping
        /// distance, as an agent brakes inside it.
        /// </summary>
        public float remainingDistance
        {
            get
            {
                if (!m_hasPath) return 0f;
                var d = Vector3.Distance(transform.position, m_destination);
                return d <= stoppingDistance + 1e-4f ? Math.Min(d, stoppingDistance) : d;
            }
        }
        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_hasPath || isStopped) return Vector3.zero;
                var d = m_destination - transform.position;
                return d.magnitude > Math.Max(stoppingDistance, 1e-4f) ? d.normalized * speed : Vector3.zero;
            }
        }
        public bool SetDestination(Vector3 target)
        {
            if (!ActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_destination = target; m_hasPath = true; return true;
        }
        void ITicking.Tick()
        {
            if (!m_hasPath || isStopped) { m_velocity = Vector3.zero; return; }
            var pos = transform.position; var to = m_destination - pos; float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 1e-4f)) { m_velocity = Vector3.zero; return; }
            float step = speed * Time.deltaTime;
            var dir = to / dist;
            float travel = Math.Min(step, stoppingDistance > 0f ? dist - stoppingDistance : dist);
            m_velocity = Time.deltaTime > 0f ? dir * speed : Vector3.zero;
            if (updatePosition) transform.position = pos + dir * travel;
            if (updateRotation) { var flat = new Vector3(dir.x, 0f, dir.z); if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat); }
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Only the flag is here; the engine's IsTrue, AreEqual and other checks are absent.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Takes no old name, unlike the engine's attribute, whose constructor requires one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
