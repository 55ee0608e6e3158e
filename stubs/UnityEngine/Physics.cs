// Stand-in for Unity's physics engine: box colliders as world axis-aligned boxes that send trigger
// and collision messages, and hinge joints that carry a connected instrument. Velocity is stored only.
using System.Collections.Generic;
using System.Linq;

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
        internal static List<Component> bodies = new List<Component>();
        static HashSet<long> touching = new HashSet<long>(), now = new HashSet<long>();
        static Dictionary<int, BoxCollider> byId = new Dictionary<int, BoxCollider>();

        internal static void Clear()
        {
            bodies.Clear();
            touching.Clear();
            byId.Clear();
        }

        /// <summary>Joints first, then sort and sweep along x for pairs that start or stop overlapping.</summary>
        internal static void Step()
        {
            foreach (var joint in bodies.OfType<HingeJoint>())
                if (Runtime.Live(joint)) joint.Follow();

            var boxes = new List<(float minX, float maxX, Vector3 min, Vector3 max, BoxCollider c)>();
            foreach (var c in bodies.OfType<BoxCollider>())
                if (Runtime.Live(c))
                {
                    var mid = c.transform.position + c.center;
                    var half = c.size / 2;
                    boxes.Add((mid.x - half.x, mid.x + half.x, mid - half, mid + half, c));
                    byId[c.id] = c;
                }
            boxes.Sort((a, b) => a.minX.CompareTo(b.minX));

            now.Clear();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].minX < boxes[i].maxX; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    if (a.min.y >= b.max.y || b.min.y >= a.max.y || a.min.z >= b.max.z || b.min.z >= a.max.z) continue;
                    long key = a.c.id < b.c.id ? (long)a.c.id << 32 | (uint)b.c.id : (long)b.c.id << 32 | (uint)a.c.id;
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    string message = a.c.isTrigger || b.c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Runtime.SendAll(a.c.gameObject, message, b.c);
                    Runtime.SendAll(b.c.gameObject, message, a.c);
                }

            foreach (var key in touching)
                if (!now.Contains(key))
                {
                    var (a, b) = (byId[(int)(key >> 32)], byId[(int)key]);
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Runtime.SendAll(a.gameObject, "OnTriggerExit", b);
                    Runtime.SendAll(b.gameObject, "OnTriggerExit", a);
                }
            (touching, now) = (now, touching);
            bodies.RemoveAll(c => c.destroyed);
        }
    }
}
