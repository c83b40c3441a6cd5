// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and Rigidbody (engine, plain): world
// bounds for the physics queries and trigger messages; no rigid-body dynamics.
namespace UnityEngine
{
    /// <summary>A shape the physics queries and trigger messages test by its world bounds.</summary>
    public class Collider : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    UpdateEnabledState();
                }
            }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The world axis-aligned box around the shape.</summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal override bool IsEnabledSelf
        {
            get { return m_enabled; }
        }

        internal override void StandInEnabled()
        {
            Physics.Track(this, true);
        }

        internal override void StandInDisabled()
        {
            Physics.Track(this, false);
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world box around a local box, through the transform's position, rotation and scale.</summary>
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                b.Encapsulate(transform.TransformPoint(center + corner));
            }
            return b;
        }
    }

    /// <summary>A box collider: local center and size.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return LocalBoxToWorld(center, size);
        }
    }

    /// <summary>A sphere collider: local center and radius, scaled by the largest scale axis.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    /// <summary>A body that only keeps its velocity; it marks its colliders for trigger messages.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }
}
