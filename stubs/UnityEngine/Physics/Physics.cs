// Stand-in for UnityEngine.Physics and RaycastHit (engine, plain): ray, sphere-cast and overlap queries
// against enabled colliders' world bounds, and trigger messages when those bounds start, keep and stop
// overlapping (as the engine: only pairs with a trigger and a Rigidbody, not two on one body). No dynamics.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What a ray or sphere cast hit.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>Queries and trigger messages on the colliders' world axis-aligned boxes.</summary>
    public static class Physics
    {
        private static readonly List<Collider> s_live = new List<Collider>();
        private static Dictionary<long, Collider[]> s_touching = new Dictionary<long, Collider[]>();
        private static bool s_hooked;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, out RaycastHit _);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Live(layerMask))
            {
                if (c.bounds.SqrDistance(position) <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>Tests the world box around the rotated query box.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 x = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 y = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 z = orientation * new Vector3(0f, 0f, halfExtents.z);
            // Summing the absolute rotated axes gives the enclosing axis-aligned box, so the query
            // reaches past the oriented box that Unity tests: half extents (1, 1, 1) turned 45°
            // about y give about 1.41 along x and z.
            Vector3 e = new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            Bounds query = new Bounds(center, e * 2f);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Live(layerMask))
            {
                if (c.bounds.Intersects(query))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        internal static void Track(Collider c, bool live)
        {
            if (!live)
            {
                s_live.Remove(c);
                return;
            }
            s_live.Add(c);
            if (!s_hooked)
            {
                s_hooked = true;
                EngineLoop.AfterFixedUpdate += Step;
                EngineLoop.Resetting += Clear;
            }
        }

        private static void Clear()
        {
            s_live.Clear();
            s_touching.Clear();
            EngineLoop.AfterFixedUpdate -= Step;
            EngineLoop.Resetting -= Clear;
            s_hooked = false;
        }

        private static bool IsLive(Collider c)
        {
            return c != null && c.m_enabledState;
        }

        private static List<Collider> Live(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in s_live)
            {
                if (IsLive(c) && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        /// <summary>
        /// Nearest entry of the ray into a collider's box grown by the radius (slab test); a ray that
        /// starts inside a box does not hit it, as in the engine.
        /// </summary>
        private static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            foreach (Collider c in Live(layerMask))
            {
                Bounds original = c.bounds;
                Bounds b = original;
                // Growing the box keeps its edges and corners square, so a sphere passing close to
                // a box corner counts as a hit here where Unity's rounded sweep would miss it.
                b.Expand(radius * 2f);
                Vector3 lo = b.min;
                Vector3 hi = b.max;
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f)
                    {
                        miss = origin[i] < lo[i] || origin[i] > hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - origin[i]) / dir[i];
                    float t2 = (hi[i] - origin[i]) / dir[i];
                    if (t1 > t2)
                    {
                        float swap = t1;
                        t1 = t2;
                        t2 = swap;
                    }
                    if (t1 > near)
                    {
                        near = t1;
                        normal = Vector3.zero;
                        normal[i] = dir[i] > 0f ? -1f : 1f;
                    }
                    far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (miss || near < 0f || near > maxDistance || (found && near >= hit.distance))
                {
                    continue;
                }
                Vector3 at = origin + dir * near;
                found = true;
                hit.collider = c;
                hit.distance = near;
                hit.normal = normal;
                hit.point = radius > 0f ? original.ClosestPoint(at) : at;
            }
            return found;
        }

        private static void Step()
        {
            // Every layer takes part in trigger pairs here, while Unity also drops pairs whose
            // layers are switched off in its layer collision matrix.
            List<Collider> live = Live(-1);
            Bounds[] boxes = new Bounds[live.Count];
            Rigidbody[] bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                boxes[i] = live[i].bounds;
                bodies[i] = live[i].attachedRigidbody;
            }
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    bool oneBody = bodies[i] != null || bodies[j] != null;
                    if ((live[i].isTrigger || live[j].isTrigger) && oneBody && bodies[i] != bodies[j] && boxes[i].Intersects(boxes[j]))
                    {
                        Collider a = live[i].GetInstanceID() < live[j].GetInstanceID() ? live[i] : live[j];
                        Collider b = a == live[i] ? live[j] : live[i];
                        now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new[] { a, b };
                    }
                }
            }
            Dictionary<long, Collider[]> before = s_touching;
            s_touching = now;
            foreach (KeyValuePair<long, Collider[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Send(pair.Value, "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<long, Collider[]> pair in now)
            {
                Send(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        /// <summary>Tells both colliders' GameObjects about the other, while both are still live.</summary>
        private static void Send(Collider[] pair, string message)
        {
            if (IsLive(pair[0]) && IsLive(pair[1]))
            {
                pair[0].gameObject.SendMessage(message, pair[1], SendMessageOptions.DontRequireReceiver);
            }
            if (IsLive(pair[0]) && IsLive(pair[1]))
            {
                pair[1].gameObject.SendMessage(message, pair[0], SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
