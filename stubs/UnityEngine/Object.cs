// Stand-in for Unity's UnityEngine.dll (the engine is not rebuilt): objects, components and the
// transform hierarchy that the game's scripts use. Runtime.cs runs them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName;

        /// <summary>A component has its object's name.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set => objectName = value;
        }

        // A destroyed object counts as null, as in Unity.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override string ToString() => name;

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static GameObject Instantiate(GameObject original) => Runtime.Clone(original, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Runtime.Clone(original, position, rotation);
        public static void Destroy(Object obj) => Runtime.doomed.Add(obj);
        public static void DestroyImmediate(Object obj) => Runtime.Kill(obj, true);

        public static T FindObjectOfType<T>()
        {
            foreach (var go in Runtime.objects)
                if (!go.destroyed && go.activeInHierarchy)
                {
                    var c = go.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, prefab;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Runtime.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => Runtime.SetActive(this, value);

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>A RectTransform replaces the Transform; add it before the object gets a parent or children.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t && transform != null) components[0] = t;
            else components.Add(c);
            if (c is Transform first) transform = first;
            if (!prefab && activeInHierarchy) Runtime.Awaken(c);
            return c;
        }

        /// <summary>
        /// This matches the whole name only, while Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Runtime.objects)
                if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (var go in Runtime.objects)
                if (go.tag == tag && !go.destroyed && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// This walks inactive parents too, while Unity's default GetComponentInParent skips
        /// inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                bool was = Runtime.Live(this);
                on = value;
                if (was != Runtime.Live(this)) Runtime.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public enum Space { World, Self }

    /// <summary>Position and rotation follow the parents; scale stays local.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform p)
        {
            var pos = position;
            var rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Renderer : Behaviour { }
    public class Canvas : Behaviour { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// This only logs the clip's name, while Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// This only logs, while Unity plays the default clip.
        /// </summary>
        public void Play() => Debug.Log("Animation: " + name);
    }

    public class Terrain : Behaviour
    {
        /// <summary>The terrain is flat at its own height.</summary>
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HideInInspector : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ExecuteInEditMode : System.Attribute { }
}
