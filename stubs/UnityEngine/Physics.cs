// Stand-in for Unity's physics engine: box colliders as world axis-aligned boxes that send trigger
// and collision messages, and hinge joints that carry a connected instrument. Velocity is stored only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>While connected, and its own body is not kinematic, it keeps the pose relative to the
    /// connected body that it had when it was connected.</summary>
    public class HingeJoint : Component
    {
        Rigidbody body;
        Vector3 offset;
        Quaternion turn;
        public bool autoConfigureConnectedAnchor;

        public Rigidbody connectedBody
        {
            get => body;
            set
            {
                body = value;
                if (value == null) return;
                var back = Quaternion.Inverse(value.transform.rotation);
                turn = back * transform.rotation;
                offset = back * (transform.position - value.transform.position);
            }
        }

        internal void Follow()
        {
            var rb = GetComponent<Rigidbody>();
            if (body == null || rb == null || rb.isKinematic) return;
            var t = body.transform;
            transform.rotation = t.rotation * turn;
            transform.position = t.position + t.rotation * offset;
        }
    }

    static class Physics
    {
        struct Box
        {
            public float maxX, minY, maxY, minZ, maxZ;
            public BoxCollider c;
        }

        internal static List<Component> bodies = new List<Component>();
        static HashSet<long> touching = new HashSet<long>(), now = new HashSet<long>();
        static Dictionary<int, BoxCollider> byId = new Dictionary<int, BoxCollider>();
        static Box[] boxes = new Box[64];
        static float[] minX = new float[64];

        internal static void Add(Component c)
        {
            bodies.Add(c);
            if (c is BoxCollider box) byId[c.id] = box;
        }

        internal static void Clear()
        {
            bodies.Clear();
            touching.Clear();
            byId.Clear();
        }

        /// <summary>Joints first, then sort and sweep along x for pairs that start or stop overlapping.</summary>
        internal static void Step()
        {
            int n = 0;
            foreach (var body in bodies)
                if (Runtime.Live(body))
                {
                    if (body is HingeJoint joint) joint.Follow();
                    else if (body is BoxCollider c)
                    {
                        if (n == boxes.Length)
                        {
                            Array.Resize(ref boxes, n * 2);
                            Array.Resize(ref minX, n * 2);
                        }
                        var mid = c.transform.position + c.center;
                        var half = c.size / 2;
                        minX[n] = mid.x - half.x;
                        boxes[n++] = new Box { maxX = mid.x + half.x, minY = mid.y - half.y, maxY = mid.y + half.y, minZ = mid.z - half.z, maxZ = mid.z + half.z, c = c };
                    }
                }
            Array.Sort(minX, boxes, 0, n);

            now.Clear();
            for (int i = 0; i < n; i++)
            {
                ref var a = ref boxes[i];
                for (int j = i + 1; j < n && minX[j] < a.maxX; j++)
                {
                    ref var b = ref boxes[j];
                    if (a.minZ >= b.maxZ || b.minZ >= a.maxZ || a.minY >= b.maxY || b.minY >= a.maxY) continue;
                    int ida = a.c.id, idb = b.c.id;
                    long key = ida < idb ? (long)ida << 32 | (uint)idb : (long)idb << 32 | (uint)ida;
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    string message = a.c.isTrigger || b.c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Runtime.SendAll(a.c.gameObject, message, b.c);
                    Runtime.SendAll(b.c.gameObject, message, a.c);
                }
            }

            foreach (var key in touching)
                if (!now.Contains(key))
                {
                    BoxCollider a = byId[(int)(key >> 32)], b = byId[(int)key];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Runtime.SendAll(a.gameObject, "OnTriggerExit", b);
                    Runtime.SendAll(b.gameObject, "OnTriggerExit", a);
                }
            (touching, now) = (now, touching);
            bodies.RemoveAll(c => c.destroyed);
        }
    }
}
