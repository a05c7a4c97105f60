// Stand-in for Unity: the player. It runs the frames (Start, Update, coroutines, animation events, Destroy and scene
// loads at the end of a frame) and plays the user's part, one command a line: click, down, up, enter, exit, type,
// pick, show, inspect and frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> roots = new();
        internal static readonly List<Object> pendingDestroy = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(Animator, string)> animationEvents = new();
        internal static int pendingScene = -1, frame;
        internal static bool mouseUp, quit;
        static Action[] scenes;
        static GameObject pressed;

        internal record Coroutine(MonoBehaviour owner, IEnumerator routine, int since);

        // A prefab: kept outside the scene, where no frame reaches it and Find does not see it.
        public static void Prefab(GameObject g)
        {
            g.prefab = true;
            roots.Remove(g);
        }

        // Builds scene 0 and runs until it has settled, then one command a line until Application.Quit or the end of the input.
        public static void Run(TextReader input, params Action[] sceneBuilders)
        {
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            animationEvents.Clear();
            pendingScene = -1;
            mouseUp = quit = false;
            scenes = sceneBuilders;
            scenes[0]();
            Frames(1);
            for (string line; !quit && (line = input.ReadLine()) != null;)
            {
                var words = line.Trim().Split(' ', 2);
                try
                {
                    if (words[0] == "frame") Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    else if (words[0] != "")
                    {
                        Command(words[0], words.Length > 1 ? words[1] : "");
                        Frames(1);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        // Runs n frames, then more while a coroutine runs, a scene load or an animation event waits, or a script waits for its Start.
        static void Frames(int n)
        {
            for (int i = 0; i < n || coroutines.Count > 0 || pendingScene >= 0 || animationEvents.Count > 0 || Scripts().Any(b => b.enabled && !b.started); i++)
                Frame();
        }

        static List<MonoBehaviour> Scripts() => All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Only Start and Update are called here. Awake, OnEnable, LateUpdate, FixedUpdate,
        /// OnDisable and OnDestroy never run, unlike in Unity.
        /// </summary>
        static void Frame()
        {
            frame++;
            var scripts = Scripts();
            foreach (var b in scripts)
                if (b && b.enabled && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in scripts)
                if (b && b.enabled && b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            // Whatever a coroutine yields, including a WaitForSeconds or a web request, it resumes
            // on the next frame here, unlike Unity, which waits for it. A coroutine started during
            // this frame is not stepped again until the next one.
            foreach (var c in coroutines.ToList())
                if (c.since < frame && !Step(c)) coroutines.Remove(c);
            mouseUp = false;
            var events = animationEvents.ToList();
            animationEvents.Clear();
            foreach (var (animator, message) in events)
                if (animator) animator.gameObject.SendMessage(message);
            foreach (var o in pendingDestroy.ToList()) Kill(o);
            pendingDestroy.Clear();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                foreach (var g in roots.ToList())
                    if (!g.keep) Kill(g);
                scenes[scene]();
            }
        }

        internal static bool Step(Coroutine c)
        {
            try
            {
                // Here a coroutine stops only when its owner is destroyed. Unity also stops it
                // when the owner's GameObject is deactivated.
                return c.owner && c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var x in Tree(g))
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                else roots.Remove(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // As Unity does, an exception in a script is logged and the frame goes on.
        internal static void Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            // A Start that returns IEnumerator is found and invoked, but its body never runs
            // because the returned iterator is dropped. Unity runs such a Start as a coroutine.
            var m = b.GetType().GetMethod(method, Serializer.Any, Type.EmptyTypes);
            if (m != null) Call(b, m, null);
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static List<GameObject> All() => roots.ToList().SelectMany(Tree).ToList();

        // A name or path of active objects, as GameObject.Find takes it; NAME#N is the N-th child of NAME.
        internal static GameObject Resolve(string path)
        {
            var parts = path.Split('/');
            foreach (var start in All().Where(g => g.activeInHierarchy))
            {
                GameObject g = start;
                for (int i = 0; g != null && i < parts.Length; i++)
                {
                    var name = parts[i].Split('#');
                    if (i > 0) g = g.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.activeSelf && c.name == name[0]);
                    else if (g.name != name[0]) g = null;
                    if (g != null && name.Length > 1) g = g.transform.children.ElementAtOrDefault(int.Parse(name[1]) - 1)?.gameObject;
                }
                if (g != null) return g;
            }
            return null;
        }

        static GameObject Get(string path, bool pressable = false)
        {
            var g = Resolve(path) ?? throw new ArgumentException("no object " + path);
            if (pressable && !g.activeInHierarchy) throw new ArgumentException(path + " is not active");
            return g;
        }

        static void Command(string verb, string rest)
        {
            var args = rest.Split(' ', 2);
            switch (verb)
            {
                case "click":
                case "down":
                    // Pointer events go straight to the named object here, with no raycast and no
                    // bubbling to parents. A click raises down, up and onClick at once.
                    pressed = Get(rest, true);
                    Input.mousePosition = pressed.transform.position;
                    pressed.GetComponent<EventTrigger>()?.pointerDown.Invoke();
                    if (verb == "click")
                    {
                        pressed.GetComponent<EventTrigger>()?.pointerUp.Invoke();
                        pressed.GetComponent<Button>()?.onClick.Invoke();
                        pressed = null;
                    }
                    break;
                case "up":
                    if (pressed && pressed.activeInHierarchy) pressed.GetComponent<EventTrigger>()?.pointerUp.Invoke();
                    pressed = null;
                    mouseUp = true;
                    break;
                case "enter":
                case "exit":
                    GameObject a = Get(args[0]), b = Get(args.Length > 1 ? args[1] : "");
                    string message = verb == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                    // Both objects get the message at once, wherever they are and with no physics
                    // check. An object without a Collider2D passes null.
                    a.SendMessage(message, b.GetComponent<Collider2D>());
                    b.SendMessage(message, a.GetComponent<Collider2D>());
                    break;
                case "type":
                    Get(args[0]).GetComponent<TMP_InputField>().text = args.Length > 1 ? args[1] : "";
                    break;
                case "pick":
                    var dropdown = Get(args[0]).GetComponent<TMP_Dropdown>();
                    dropdown.value = int.Parse(args.Length > 1 ? args[1] : "");
                    dropdown.onValueChanged.Invoke();
                    break;
                case "show":
                    foreach (var g in rest == "" ? roots.ToList() : new List<GameObject> { Get(rest) }) Show(g, "");
                    break;
                case "inspect":
                    Inspect(Get(rest));
                    break;
                default:
                    throw new ArgumentException("unknown command " + verb);
            }
        }

        static void Show(GameObject g, string indent)
        {
            if (!g.activeSelf) return;
            Console.WriteLine(indent + g.name + string.Concat(g.components.Select(c => c.Describe()).Where(d => d != null).Select(d => "  " + d)));
            foreach (var child in g.transform.children.ToList()) Show(child.gameObject, indent + "  ");
        }

        // The fields of the game's scripts on the object, private ones too, as the inspector's debug mode shows them.
        static void Inspect(GameObject g)
        {
            foreach (var c in g.components.Where(c => c.GetType().Assembly != typeof(Player).Assembly))
            {
                Console.WriteLine(c.GetType().Name);
                foreach (var f in c.GetType().GetFields(Serializer.Any | BindingFlags.DeclaredOnly))
                    Console.WriteLine("  " + f.Name + ": " + Format(f.GetValue(c)));
            }
        }

        static string Format(object v) => v switch
        {
            null => "None",
            Object o => o ? o.name : "Missing",
            string s => s,
            IList l => "[" + string.Join(", ", l.Cast<object>().Select(Format)) + "]",
            _ when Serializer.IsData(v.GetType()) => "{" + string.Join(", ", Serializer.Fields(v.GetType()).Select(f => f.Name + ": " + Format(f.GetValue(v)))) + "}",
            _ => Convert.ToString(v, CultureInfo.InvariantCulture),
        };
    }

    // What Unity's serializer does to a script's fields: their defaults on AddComponent, and their copy on Instantiate.
    internal static class Serializer
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Public or [SerializeField]; neither [NonSerialized] nor readonly.
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) yield return f;
        }

        // A [Serializable] class of the game's, kept by value.
        internal static bool IsData(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;

        // A null string is "", a List or array empty, a [Serializable] class an instance so filled; Objects stay null.
        internal static void Fill(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsData(t) && depth < 7)
                {
                    // Nested [Serializable] classes are filled only to depth 7 here, while Unity's
                    // serializer stops at depth 10.
                    var v = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                    Fill(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        // Lists, arrays and [Serializable] classes are copied; an Object inside the copied hierarchy becomes its copy.
        internal static object Clone(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                case string:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Clone(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Clone(e, map));
                    return list;
            }
            // A field of a type Unity does not serialize, such as a public Dictionary, is shared
            // between original and copy here. Unity would leave the copy's field as its
            // constructor set it.
            if (!IsData(v.GetType())) return v;
            var data = RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (var f in Fields(v.GetType())) f.SetValue(data, Clone(f.GetValue(v), map));
            return data;
        }
    }
}
