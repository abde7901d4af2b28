// A plain stand-in for the Unity engine: objects, components, transforms and copying, written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool alive => true;

        public static implicit operator bool(Object o) => o is not null && o.alive;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroy casts to GameObject, so destroying a component throws here. Unity removes just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
        public static void DontDestroyOnLoad(GameObject obj) => obj.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        // Copies the object with its children and components; fields are copied as a scene serializes them,
        // and a reference into the original's hierarchy points into the copy's.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = Clone(original, null, map);
            foreach (var (from, to) in map)
                if (from is Component c and not Transform)
                    foreach (var f in Fields(c.GetType())) f.SetValue(to, Copy(f.GetValue(c), map));
            return copy;
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var c = new GameObject(parent is null ? g.name + "(Clone)" : g.name) { tag = g.tag };
            c.SetActive(g.activeSelf);
            c.transform.parent = parent;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            c.transform.localScale = g.transform.localScale;
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (var comp in g.components)
            {
                var n = (Component)Activator.CreateInstance(comp.GetType());
                n.gameObject = c;
                c.components.Add(n);
                map[comp] = n;
            }
            foreach (var child in g.transform.children) Clone(child.gameObject, c.transform, map);
            return c;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IList list)
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) l.Add(Copy(item, map));
                return l;
            }
            var t = v?.GetType();
            if (t == null || !t.IsClass || t == typeof(string) || !t.IsDefined(typeof(SerializableAttribute))) return v;
            var n = Activator.CreateInstance(t);
            foreach (var f in Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map));
            return n;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool destroyed, kept;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal override bool alive => !destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        // For the host: takes the object and its children out of the scene, to be only copied, as a prefab.
        public GameObject Prefab()
        {
            foreach (var g in Tree()) scene.Remove(g);
            return this;
        }

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        /// <summary>
        /// Only the flag changes. Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs when a component is added, unlike Unity, which calls them
            // at once on an active object.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag just gives no objects here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => gameObject.alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, steps = routine };
            if (r.Step()) Engine.routines.Add(r);
        }
    }

    // A child follows its parent's position and z rotation; scale is its own.
    public class Transform : Component
    {
        Transform up;
        float z;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => up;
            set
            {
                var pos = position;
                var angle = eulerAngles.z;
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
                position = pos;
                eulerAngles = new Vector3(0, 0, angle);
            }
        }

        public Vector3 position
        {
            get => up is null ? localPosition : up.position + Turn(localPosition, up.eulerAngles.z);
            set => localPosition = up is null ? value : Turn(value - up.position, -up.eulerAngles.z);
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, ((z + (up?.eulerAngles.z ?? 0)) % 360 + 360) % 360);
            set => z = value.z - (up?.eulerAngles.z ?? 0);
        }

        public Quaternion localRotation
        {
            get => Quaternion.Euler(0, 0, z);
            set => z = value.z;
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }
    }
}
