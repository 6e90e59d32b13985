// Stand-in for the Unity engine: 2D physics (colliders, Rigidbody2D, Physics2D queries); each fixed step moves bodies by their velocity (no gravity or collision response) and sends trigger and collision messages where world-space bounding boxes overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public sealed class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> s_All = new List<Rigidbody2D>();

        private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        private bool m_Sleeping;

        public Rigidbody2D() { s_All.Add(this); }

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0f; }
            }
        }
        public bool isKinematic { get { return m_BodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float inertia { get; set; } = 1f;
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public bool useFullKinematicContacts { get; set; }
        public bool useAutoMass { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 worldCenterOfMass { get { return position + centerOfMass; } }

        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public int attachedColliderCount { get { return GetComponentsInChildren<Collider2D>().Length; } }

        /// <summary>
        /// MovePosition sets the position at once here. Unity instead moves the body to the given
        /// position during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) { this.position = position; m_Sleeping = false; }
        public void MoveRotation(float angle) { rotation = angle; m_Sleeping = false; }
        public void MoveRotation(Quaternion rotation) { this.rotation = rotation.eulerAngles.z; }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        /// <summary>
        /// In Force mode this stub changes velocity immediately by force / mass * fixedDeltaTime.
        /// For example, force 10, mass 2 and a 0.02 step add 0.1. Unity instead accumulates the
        /// force and applies it during the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || mass <= 0f) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
            m_Sleeping = false;
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            Vector3 world = transform.TransformDirection(new Vector3(relativeForce.x, relativeForce.y, 0f));
            AddForce(new Vector2(world.x, world.y), mode);
        }
        /// <summary>
        /// The position argument is ignored, so no torque ever results. Unity also adds torque when
        /// the point is away from the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { AddForce(force, mode); }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || inertia <= 0f) return;
            angularVelocity += (mode == ForceMode2D.Impulse ? torque / inertia : torque / inertia * Time.fixedDeltaTime) * Mathf.Rad2Deg;
            m_Sleeping = false;
        }

        public void Sleep() { m_Sleeping = true; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() { return m_Sleeping; }
        public bool IsAwake() { return !m_Sleeping; }
        public bool IsTouching(Collider2D collider) { return Physics2D.IsTouchingAny(this, collider); }
        public bool OverlapPoint(Vector2 point)
        {
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                if (c.attachedRigidbody == this && c.OverlapPoint(point)) return true;
            return false;
        }
        public Vector2 GetPoint(Vector2 point) { Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, 0f)); return new Vector2(p.x, p.y); }
        public Vector2 GetRelativePoint(Vector2 relativePoint) { Vector3 p = transform.TransformPoint(new Vector3(relativePoint.x, relativePoint.y, 0f)); return new Vector2(p.x, p.y); }

        internal void Integrate(float dt)
        {
            if (!simulated || m_Sleeping || m_BodyType == RigidbodyType2D.Static) return;
            Vector2 v = velocity;
            if (drag > 0f) v *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            velocity = v;
            if (v != Vector2.zero) position = position + v * dt;
            if (angularVelocity != 0f && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
            {
                if (angularDrag > 0f) angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                rotation = rotation + angularVelocity * dt;
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_Enabled = new List<Collider2D>();

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public float density { get; set; } = 1f;
        public bool usedByEffector { get; set; }
        public bool usedByComposite { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public float friction { get { return sharedMaterial != null ? sharedMaterial.friction : 0.4f; } }
        public float bounciness { get { return sharedMaterial != null ? sharedMaterial.bounciness : 0f; } }
        /// <summary>
        /// This stub always reports 1. Unity reports the number of physics shapes the collider
        /// generates, which can be more than one.
        /// </summary>
        public int shapeCount { get { return 1; } }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // Size of the shape before the transform's scale.
        internal abstract Vector2 LocalSize { get; }
        internal virtual Vector2 LocalCenter { get { return offset; } }

        /// <summary>
        /// The box scales by lossyScale but ignores rotation, so a rotated collider keeps an
        /// unrotated box. Unity's bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 c = LocalCenter;
                Vector3 center = transform.position + new Vector3(c.x * scale.x, c.y * scale.y, 0f);
                Vector2 size = LocalSize;
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
            }
        }

        // The point is taken into the collider's own space, so rotation and scale count.
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Vector3 local3 = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local3.x, local3.y) - offset);
        }

        internal virtual bool ContainsLocal(Vector2 p)
        {
            Vector2 half = LocalSize * 0.5f;
            return Mathf.Abs(p.x) <= half.x && Mathf.Abs(p.y) <= half.y;
        }

        public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, collider); }
        public bool IsTouchingLayers() { return IsTouchingLayers(-1); }
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D other in Physics2D.ContactsOf(this))
                if (((1 << other.gameObject.layer) & layerMask) != 0) return true;
            return false;
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Bounds b = bounds;
            Vector3 p = b.ClosestPoint(new Vector3(position.x, position.y, b.center.z));
            return new Vector2(p.x, p.y);
        }

        protected virtual void OnEnable()
        {
            if (!s_Enabled.Contains(this)) s_Enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_Enabled.Remove(this);
            Physics2D.ExitAll(this);
        }

        protected virtual void OnDestroy()
        {
            s_Enabled.Remove(this);
        }

        // The first enabled collider reached in each fixed step runs the step for all of them.
        protected virtual void FixedUpdate()
        {
            Physics2D.StepIfDue();
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }
        internal override Vector2 LocalSize { get { return size + Vector2.one * (2f * edgeRadius); } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2f, radius * 2f); } }
        internal override bool ContainsLocal(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; }
        /// <summary>
        /// The capsule takes the base rectangle test, so points in the corners outside the rounded
        /// ends still count as inside. Unity's capsule excludes those corners.
        /// </summary>
        internal override Vector2 LocalSize { get { return size; } }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        private readonly List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public bool autoTiling { get; set; }
        public Vector2[] points { get { return (Vector2[])m_Paths[0].Clone(); } set { m_Paths[0] = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public int pathCount
        {
            get { return m_Paths.Count; }
            set
            {
                int n = Math.Max(1, value);
                while (m_Paths.Count < n) m_Paths.Add(new Vector2[0]);
                while (m_Paths.Count > n) m_Paths.RemoveAt(m_Paths.Count - 1);
            }
        }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (Vector2[] p in m_Paths) n += p.Length;
            return n;
        }

        public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points)
        {
            if (index >= m_Paths.Count) pathCount = index + 1;
            m_Paths[index] = points != null ? (Vector2[])points.Clone() : new Vector2[0];
        }
        public void SetPath(int index, List<Vector2> points) { SetPath(index, points != null ? points.ToArray() : null); }

        public void CreatePrimitive(int sides) { CreatePrimitive(sides, Vector2.one, Vector2.zero); }
        public void CreatePrimitive(int sides, Vector2 scale) { CreatePrimitive(sides, scale, Vector2.zero); }
        public void CreatePrimitive(int sides, Vector2 scale, Vector2 offset)
        {
            Vector2[] pts = new Vector2[Math.Max(3, sides)];
            for (int i = 0; i < pts.Length; i++)
            {
                float a = Mathf.PI * 2f * i / pts.Length;
                pts[i] = new Vector2(Mathf.Sin(a) * 0.5f * scale.x, Mathf.Cos(a) * 0.5f * scale.y) + offset;
            }
            m_Paths.Clear();
            m_Paths.Add(pts);
        }

        private void LocalRect(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2[] path in m_Paths)
                foreach (Vector2 p in path) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
            if (min.x > max.x) { min = Vector2.zero; max = Vector2.zero; }
        }

        internal override Vector2 LocalSize { get { Vector2 min, max; LocalRect(out min, out max); return max - min; } }
        internal override Vector2 LocalCenter { get { Vector2 min, max; LocalRect(out min, out max); return offset + (min + max) * 0.5f; } }

        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in m_Paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if (((path[i].y > p.y) != (path[j].y > p.y)) &&
                        (p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x))
                        inside = !inside;
                }
            }
            return inside;
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        private Vector2[] m_Points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public float edgeRadius { get; set; }
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { if (value != null && value.Length >= 2) m_Points = (Vector2[])value.Clone(); } }
        public int pointCount { get { return m_Points.Length; } }
        public int edgeCount { get { return m_Points.Length - 1; } }
        public bool SetPoints(List<Vector2> points) { if (points == null || points.Count < 2) return false; m_Points = points.ToArray(); return true; }
        public int GetPoints(List<Vector2> points) { points.Clear(); points.AddRange(m_Points); return m_Points.Length; }
        public void Reset() { m_Points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) }; }

        /// <summary>
        /// EdgeCollider2D takes the base rectangle test, so any point inside the box spanning its
        /// points counts as overlapping. In Unity an edge has no interior, and only points within
        /// edgeRadius of a segment overlap.
        /// </summary>
        internal override Vector2 LocalSize
        {
            get
            {
                Vector2 min = m_Points[0], max = m_Points[0];
                foreach (Vector2 p in m_Points) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
                return max - min + Vector2.one * (2f * edgeRadius);
            }
        }

        internal override Vector2 LocalCenter
        {
            get
            {
                Vector2 min = m_Points[0], max = m_Points[0];
                foreach (Vector2 p in m_Points) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
                return offset + (min + max) * 0.5f;
            }
        }
    }

    public struct ContactPoint2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal Vector2 m_RelativeVelocity;
        internal float m_Separation;
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float separation { get { return m_Separation; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
        public bool enabled { get { return true; } }
    }

    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        internal Vector2 m_RelativeVelocity;

        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.transform : (m_Collider != null ? m_Collider.transform : null); } }
        public GameObject gameObject { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.gameObject : (m_Collider != null ? m_Collider.gameObject : null); } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public bool enabled { get { return true; } }
        public ContactPoint2D[] contacts { get { return m_Contacts; } }
        public int contactCount { get { return m_Contacts.Length; } }
        public ContactPoint2D GetContact(int index) { return m_Contacts[index]; }
        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = Math.Min(contacts.Length, m_Contacts.Length);
            Array.Copy(m_Contacts, contacts, n);
            return n;
        }
    }

    public struct RaycastHit2D
    {
        internal Vector2 m_Centroid;
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;
        internal float m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.transform : (m_Collider != null ? m_Collider.transform : null); } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
        public int CompareTo(RaycastHit2D other) { return m_Collider == null ? 1 : other.m_Collider == null ? -1 : m_Fraction.CompareTo(other.m_Fraction); }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        private static readonly int[] s_LayerMasks = InitMasks();
        private static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
        private static readonly Dictionary<long, Pair> s_Contacts = new Dictionary<long, Pair>();
        private static float s_LastStep = float.NaN;
        private static int s_LastStepFrame = -1;

        private sealed class Pair
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
        }

        private static int[] InitMasks()
        {
            int[] m = new int[32];
            for (int i = 0; i < 32; i++) m[i] = -1;
            return m;
        }

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool callbacksOnDisable { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                s_LayerMasks[layer1] &= ~(1 << layer2);
                s_LayerMasks[layer2] &= ~(1 << layer1);
            }
            else
            {
                s_LayerMasks[layer1] |= 1 << layer2;
                s_LayerMasks[layer2] |= 1 << layer1;
            }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_LayerMasks[layer1] & (1 << layer2)) == 0; }
        public static void SetLayerCollisionMask(int layer, int layerMask) { s_LayerMasks[layer] = layerMask; }
        public static int GetLayerCollisionMask(int layer) { return s_LayerMasks[layer]; }

        private static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) ^ (uint)y;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_IgnoredPairs.Add(Key(collider1, collider2));
            else s_IgnoredPairs.Remove(Key(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return s_IgnoredPairs.Contains(Key(collider1, collider2)); }

        private static bool Usable(Collider2D c)
        {
            if (c == null || !c.isActiveAndEnabled) return false;
            Rigidbody2D rb = c.attachedRigidbody;
            return rb == null || rb.simulated;
        }

        private static bool Overlaps(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        internal static void StepIfDue()
        {
            if (!autoSimulation) return;
            if (s_LastStep == Time.fixedTime && s_LastStepFrame == Time.frameCount) return;
            s_LastStep = Time.fixedTime;
            s_LastStepFrame = Time.frameCount;
            Simulate(Time.fixedDeltaTime);
        }

        // One physics step: bodies move by their velocity, then overlaps are compared with the previous step's.
        public static bool Simulate(float step)
        {
            Rigidbody2D.s_All.RemoveAll(rb => rb == null);
            foreach (Rigidbody2D rb in Rigidbody2D.s_All.ToArray())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(step);

            Collider2D.s_Enabled.RemoveAll(c => c == null);
            Collider2D[] all = Collider2D.s_Enabled.ToArray();
            Bounds[] boxes = new Bounds[all.Length];
            Rigidbody2D[] bodies = new Rigidbody2D[all.Length];
            bool[] usable = new bool[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                usable[i] = Usable(all[i]);
                if (!usable[i]) continue;
                boxes[i] = all[i].bounds;
                bodies[i] = all[i].attachedRigidbody;
            }

            HashSet<long> now = new HashSet<long>();
            List<Pair> entered = new List<Pair>();
            for (int i = 0; i < all.Length; i++)
            {
                if (!usable[i]) continue;
                for (int j = i + 1; j < all.Length; j++)
                {
                    if (!usable[j]) continue;
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        // useFullKinematicContacts is never read here, so a non-trigger pair with
                        // no Dynamic body never gets collision messages. In Unity, setting that
                        // flag on a kinematic body gives such pairs collision callbacks.
                        bool aMoves = ra != null && ra.bodyType == RigidbodyType2D.Dynamic;
                        bool bMoves = rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
                        if (!aMoves && !bMoves) continue;
                    }
                    if ((s_LayerMasks[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0) continue;
                    long key = Key(a, b);
                    if (s_IgnoredPairs.Contains(key)) continue;
                    if (!Overlaps(boxes[i], boxes[j])) continue;
                    now.Add(key);
                    Pair p;
                    if (!s_Contacts.TryGetValue(key, out p))
                    {
                        p = new Pair { a = a, b = b, trigger = trigger };
                        s_Contacts[key] = p;
                        entered.Add(p);
                    }
                }
            }

            List<Pair> exited = new List<Pair>();
            List<Pair> stayed = new List<Pair>();
            foreach (KeyValuePair<long, Pair> kv in s_Contacts)
            {
                if (now.Contains(kv.Key)) { if (!entered.Contains(kv.Value)) stayed.Add(kv.Value); }
                else exited.Add(kv.Value);
            }
            foreach (Pair p in exited) s_Contacts.Remove(Key(p.a, p.b));

            foreach (Pair p in entered) Send(p, "Enter");
            foreach (Pair p in stayed) Send(p, "Stay");
            foreach (Pair p in exited) Send(p, "Exit");
            return true;
        }

        // Sends the message to the scripts on each collider's object (and on its body's object when that differs).
        private static void Send(Pair p, string phase)
        {
            if (p.trigger)
            {
                Deliver(p.a, "OnTrigger" + phase + "2D", p.b);
                Deliver(p.b, "OnTrigger" + phase + "2D", p.a);
            }
            else
            {
                Deliver(p.a, "OnCollision" + phase + "2D", MakeCollision(p.a, p.b));
                Deliver(p.b, "OnCollision" + phase + "2D", MakeCollision(p.b, p.a));
            }
        }

        private static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Collision2D c = new Collision2D();
            c.m_Collider = other;
            c.m_OtherCollider = self;
            Rigidbody2D ra = self != null ? self.attachedRigidbody : null;
            Rigidbody2D rb = other != null ? other.attachedRigidbody : null;
            Vector2 va = ra != null ? ra.velocity : Vector2.zero;
            Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
            c.m_RelativeVelocity = vb - va;
            if (self != null && other != null)
            {
                Bounds a = self.bounds, b = other.bounds;
                Vector3 pt = b.ClosestPoint(a.center);
                Vector2 n = new Vector2(a.center.x - b.center.x, a.center.y - b.center.y);
                // Only one contact point is made, and its separation stays 0. Unity reports the
                // real contact points and their separation.
                ContactPoint2D cp = new ContactPoint2D();
                cp.m_Point = new Vector2(pt.x, pt.y);
                cp.m_Normal = n.sqrMagnitude > 0f ? n.normalized : Vector2.up;
                cp.m_RelativeVelocity = c.m_RelativeVelocity;
                cp.m_Collider = other;
                cp.m_OtherCollider = self;
                c.m_Contacts = new ContactPoint2D[] { cp };
            }
            return c;
        }

        private static void Deliver(Collider2D target, string message, object arg)
        {
            if (target == null) return;
            GameObject go = target.gameObject;
            if (go == null) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static void ExitAll(Collider2D c)
        {
            if (!callbacksOnDisable) return;
            List<Pair> gone = new List<Pair>();
            foreach (Pair p in s_Contacts.Values)
                if (p.a == (object)c || p.b == (object)c) gone.Add(p);
            foreach (Pair p in gone)
            {
                s_Contacts.Remove(Key(p.a, p.b));
                Send(p, "Exit");
            }
        }

        internal static bool Touching(Collider2D a, Collider2D b)
        {
            if (a == null || b == null) return false;
            return s_Contacts.ContainsKey(Key(a, b));
        }

        internal static bool IsTouchingAny(Rigidbody2D body, Collider2D other)
        {
            foreach (Pair p in s_Contacts.Values)
            {
                if (p.a == (object)other && p.b != null && p.b.attachedRigidbody == body) return true;
                if (p.b == (object)other && p.a != null && p.a.attachedRigidbody == body) return true;
            }
            return false;
        }

        internal static List<Collider2D> ContactsOf(Collider2D c)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Pair p in s_Contacts.Values)
            {
                if (p.a == (object)c) list.Add(p.b);
                else if (p.b == (object)c) list.Add(p.a);
            }
            return list;
        }

        // ---- queries ----
        private static IEnumerable<Collider2D> Candidates(int layerMask)
        {
            Collider2D.s_Enabled.RemoveAll(c => c == null);
            foreach (Collider2D c in Collider2D.s_Enabled.ToArray())
            {
                if (!c.isActiveAndEnabled) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                yield return c;
            }
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (Collider2D c in Candidates(layerMask)) if (c.OverlapPoint(point)) return c;
            return null;
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask)) if (c.OverlapPoint(point)) list.Add(c);
            return list.ToArray();
        }

        private static bool CircleHitsBox(Vector2 center, float radius, Bounds b)
        {
            float cx = Mathf.Clamp(center.x, b.min.x, b.max.x);
            float cy = Mathf.Clamp(center.y, b.min.y, b.max.y);
            float dx = center.x - cx, dy = center.y - cy;
            return dx * dx + dy * dy <= radius * radius;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            // The circle is tested against each collider's bounding box, not its shape. A point
            // near a corner of a circle collider's box can therefore match here, though Unity
            // would miss it.
            foreach (Collider2D c in Candidates(layerMask)) if (CircleHitsBox(point, radius, c.bounds)) return c;
            return null;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask)) if (CircleHitsBox(point, radius, c.bounds)) list.Add(c);
            return list.ToArray();
        }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        private static Bounds Box(Vector2 point, Vector2 size) { return new Bounds(new Vector3(point.x, point.y, 0f), new Vector3(size.x, size.y, 0f)); }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) { return OverlapBox(point, size, angle, DefaultRaycastLayers); }
        /// <summary>
        /// The angle argument is ignored, and colliders are compared by bounding box. Unity tests
        /// the rotated box against the actual shapes.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Bounds q = Box(point, size);
            foreach (Collider2D c in Candidates(layerMask)) if (Overlaps(q, c.bounds)) return c;
            return null;
        }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) { return OverlapBoxAll(point, size, angle, DefaultRaycastLayers); }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Bounds q = Box(point, size);
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask)) if (Overlaps(q, c.bounds)) list.Add(c);
            return list.ToArray();
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return OverlapBox((pointA + pointB) * 0.5f, new Vector2(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y)), 0f, layerMask);
        }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return OverlapBoxAll((pointA + pointB) * 0.5f, new Vector2(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y)), 0f, layerMask);
        }

        // Slab test of a ray against a collider's bounding box; a zero direction or distance tests the origin point.
        private static bool RayHit(Collider2D c, Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D();
            if (dir.sqrMagnitude == 0f || distance <= 0f)
            {
                if (!c.OverlapPoint(origin)) return false;
                hit.m_Collider = c;
                hit.m_Point = origin;
                hit.m_Centroid = origin;
                hit.m_Normal = -dir;
                return true;
            }
            dir = dir.normalized;
            Bounds b = c.bounds;
            float tmin = 0f, tmax = distance;
            Vector2 normal = -dir;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? dir.x : dir.y;
                float mn = axis == 0 ? b.min.x : b.min.y;
                float mx = axis == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < mn || o > mx) return false;
                    continue;
                }
                float t1 = (mn - o) / d, t2 = (mx - o) / d;
                float sign = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            hit.m_Collider = c;
            hit.m_Distance = tmin;
            hit.m_Fraction = float.IsInfinity(distance) ? 0f : tmin / distance;
            hit.m_Point = origin + dir * tmin;
            hit.m_Centroid = hit.m_Point;
            hit.m_Normal = tmin > 0f ? normal : -dir;
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
        /// <summary>
        /// minDepth and maxDepth are ignored. Unity keeps only colliders whose Z depth lies within
        /// that range.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            return Raycast(origin, direction, distance, layerMask);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            // queriesStartInColliders is never read, so a ray starting inside a collider's box
            // always hits it at distance 0 (tmin stays 0). Unity skips such colliders when that
            // setting is false.
            foreach (Collider2D c in Candidates(layerMask))
            {
                RaycastHit2D h;
                if (RayHit(c, origin, direction, distance, out h)) hits.Add(h);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(start, end - start, (end - start).magnitude, layerMask);
        }

        /// <summary>
        /// The distance argument is never used, and only one collider, at the ray's crossing of z =
        /// 0, can be returned. Unity limits the ray by distance and considers colliders along it.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            Vector2 point = new Vector2(o.x, o.y);
            if (Mathf.Abs(d.z) > 1e-6f)
            {
                float t = -o.z / d.z;
                point = new Vector2(o.x + d.x * t, o.y + d.y * t);
            }
            return Raycast(point, Vector2.zero, 0f, layerMask);
        }
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D h = GetRayIntersection(ray, distance, layerMask);
            return h ? new RaycastHit2D[] { h } : new RaycastHit2D[0];
        }
    }
}
