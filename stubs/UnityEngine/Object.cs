// Stand-in for Unity: objects, GameObjects and components as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // Takes effect at the end of the frame.
        public static void Destroy(Object o)
        {
            if (o) Player.pendingDestroy.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;

        // Copies the whole hierarchy; references inside it point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (var (from, to) in map)
                if (from is Component c)
                    foreach (var f in Serializer.Fields(c.GetType()))
                        f.SetValue(to, Serializer.Clone(f.GetValue(c), map));
            copy.name = original.name + "(Clone)";
            // The rotation argument is ignored here, unlike Unity, which applies it to the copy.
            copy.transform.position = position;
            return copy;
        }

        static GameObject CopyTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag };
            g.SetActive(o.activeSelf);
            map[o] = g;
            map[o.transform] = g.transform;
            foreach (var c in o.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            if (parent != null) g.transform.SetParent(parent);
            foreach (var child in o.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool keep, prefab;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            Player.roots.Add(this);
        }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, and frames call only Start and Update. Unity
            // calls both at once on an active object.
            var c = new T { gameObject = this };
            Serializer.Fill(c, 0);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too here. Unity's GetComponentInChildren skips inactive
        /// ones unless asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        // Calls the method, public or not, on each script that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList())
            {
                var m = c.GetType().GetMethod(methodName, Serializer.Any);
                if (m != null) Player.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // A name or a path of names; active objects only.
        public static GameObject Find(string name) => Player.Resolve(name);

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.All().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
        internal virtual string Describe() => null;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void SetParent(Transform p)
        {
            if (parent != null) parent.children.Remove(this);
            else Player.roots.Remove(gameObject);
            parent = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.prefab) Player.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to its first yield now, then one step a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            var c = new Player.Coroutine(this, routine, Player.frame);
            if (Player.Step(c)) Player.coroutines.Add(c);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
