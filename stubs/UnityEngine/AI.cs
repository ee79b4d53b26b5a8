// Stand-in for the Unity engine: nav mesh agent walking straight to its destination, NavMeshSurface/Data, and the Assertions/Serialization namespaces
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    public sealed class NavMeshData : Object
    {
        public Bounds sourceBounds { get; set; }
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
    }
    public sealed class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }
    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = sourcePosition, hit = true }; return true; }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) { path.m_corners = new[] { sourcePosition, targetPosition }; path.status = NavMeshPathStatus.PathComplete; return true; }
    }

    public class NavMeshSurface : Behaviour
    {
        public NavMeshData navMeshData { get; set; }
        public int agentTypeID { get; set; }
        public LayerMask layerMask { get; set; } = -1;
        public int defaultArea { get; set; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public void BuildNavMesh() => navMeshData = new NavMeshData { name = name };
        public void RemoveData() { }
        public void AddData() { }
    }
    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>Walks its transform in a straight line toward the destination at its speed, every frame, until within the stopping distance.</summary>
    public sealed class NavMeshAgent : Behaviour, ITicking
    {
        [NonSerialized] Vector3 m_destination;
        [NonSerialized] bool m_hasPath;
        [NonSerialized] Vector3 m_velocity;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public bool isStopped { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int agentTypeID { get; set; }
        public int areaMask { get; set; } = -1;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isOnNavMesh => ActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public bool pathPending => false;
        public bool isPathStale => false;
        public bool hasPath => m_hasPath;
        public NavMeshPathStatus pathStatus => m_hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
        public Vector3 destination { get => m_hasPath ? m_destination : transform.position; set => SetDestination(value); }
        public Vector3 steeringTarget => destination;
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
        public Vector3 velocity { get => m_velocity; set => m_velocity = value; }
        /// <summary>Arrived (within float error of its stopping point), it reports no more than the stopping distance, as an agent brakes inside it.</summary>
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
        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (m_hasPath) { p.m_corners = new[] { transform.position, m_destination }; p.status = NavMeshPathStatus.PathComplete; } return p; }
            set => SetPath(value);
        }
        public bool SetDestination(Vector3 target)
        {
            if (!ActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_destination = target; m_hasPath = true; return true;
        }
        public bool SetPath(NavMeshPath path)
        {
            var c = path?.m_corners; if (c == null || c.Length == 0) { ResetPath(); return false; }
            return SetDestination(c[c.Length - 1]);
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        public void ResetPath() { m_hasPath = false; m_velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
        public void Move(Vector3 offset) => transform.position += offset;
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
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
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage != null ? " " + userMessage : "")) { } }
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string message, string user) { if (raiseExceptions) throw new AssertionException(message, user); Debug.LogAssertion(message + " " + user); }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!(value is Object o ? o == null : value == null)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value, string message = null) { if (value is Object o ? o == null : value == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are not equal. Expected: {expected} == {actual}", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are equal. Expected: {expected} != {actual}", message); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
