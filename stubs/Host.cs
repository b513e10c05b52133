// A plain stand-in for the Unity engine's host side, not the engine: the scenes in build order, the frame
// loop with its lifecycle calls by reflection, 2D trigger contacts, coroutines, input and the inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Routine { internal MonoBehaviour owner; internal IEnumerator body; internal double resume; }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string activeScene;
        internal static int loading = -1;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject target, double due)> doomed = new List<(GameObject, double)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // Starts afresh: registers the scenes in build order and loads the first.
        public static void Run(int seed, params (string name, Action build)[] buildOrder)
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); touching.Clear();
            Input.axes.Clear(); Input.pressed.Clear();
            Application.quit = false;
            Time.now = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Random.generator = new System.Random(seed);
            scenes.Clear(); scenes.AddRange(buildOrder);
            Load(0);
        }

        public static bool QuitCalled => Application.quit;

        // The running scene's objects, prefabs left out.
        public static GameObject[] Objects => objects.ToArray();

        public static void Hold(string axis, float value) => Input.axes[axis] = value;

        public static void Press(string button) => Input.pressed.Add(button);

        public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
        {
            GameObject made = new GameObject(name) { tag = tag };
            objects.Add(made);
            SetParent(made.transform, parent);
            return made;
        }

        // Kept out of the running scene until it is instantiated.
        public static GameObject Prefab(string name) => new GameObject(name);

        // Adds first the components that its [RequireComponent] names.
        public static T Add<T>(GameObject target) where T : Component => (T)Add(target, typeof(T));

        // The inspector's part.
        public static void Set(object target, string field, object value) => target.GetType().GetField(field, Members).SetValue(target, value);

        public static void Frame(float seconds = 1f / 60)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Wake();
            foreach (Component c in Running().SelectMany(o => o.components).Where(c => !c.started).ToList())
            {
                c.started = true;
                Send(c, "Start");
            }
            // Trigger contacts are checked once per frame, whatever its length, unlike Unity,
            // which tests them in its fixed-rate physics steps.
            Touch();
            foreach (Component c in Running().SelectMany(o => o.components).ToList()) Send(c, "Update");
            foreach (Routine r in routines.Where(r => r.resume <= Time.now).ToList())
                if (routines.Contains(r)) Resume(r);
            Input.pressed.Clear();
            foreach (var d in doomed.Where(d => d.due <= Time.now).ToList())
            {
                doomed.Remove(d);
                Kill(d.target);
            }
            if (loading >= 0) Load(loading);
        }

        internal static List<GameObject> Running() => objects.Where(o => o.activeInHierarchy).ToList();

        static Component Add(GameObject target, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!target.components.Any(required.type.IsInstanceOfType)) Add(target, required.type);
            Component added = (Component)Activator.CreateInstance(type, true);
            added.gameObject = target;
            target.components.Add(added);
            return added;
        }

        static void SetParent(Transform child, Transform parent)
        {
            child.parent = parent;
            parent?.children.Add(child);
        }

        // A copy in the running scene with its components' field values.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            // Only the root object is copied here, with every field of each component, private
            // ones included. Unity's Instantiate also copies the children and copies only the
            // serialized fields.
            GameObject copy = Make(original.name + "(Clone)", parent, original.tag);
            copy.active = original.active;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Skip(1))
            {
                Component made = Add(copy, c.GetType());
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly)) f.SetValue(made, f.GetValue(c));
            }
            return copy;
        }

        // Awake runs once when an object first runs, after its fields are set.
        internal static GameObject Wake(GameObject target = null)
        {
            foreach (Component c in (target == null ? Running() : new List<GameObject> { target }).SelectMany(o => o.components).ToList())
                if (!c.awoken && c.gameObject.activeInHierarchy)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
            return target;
        }

        // Like the engine, a script's exception is logged and the frame goes on.
        static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = c.GetType().GetMethod(message, Members);
            if (method == null || c.gameObject.destroyed || !c.gameObject.activeInHierarchy) return;
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            r.resume = Time.now + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(r);
        }

        // OnTriggerEnter2D on both sides when two circles start to overlap and one of them has a Rigidbody2D.
        static void Touch()
        {
            // Any two overlapping circles count here, with no isTrigger setting and no other
            // collider shapes, unlike Unity, which sends OnTriggerEnter2D only when one of the two
            // colliders is a trigger.
            List<CircleCollider2D> all = Running().SelectMany(o => o.components.OfType<CircleCollider2D>()).ToList();
            touching.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (!Overlap(a, b) || !touching.Add((a, b))) continue;
                    foreach (Component c in a.gameObject.components.ToList()) Send(c, "OnTriggerEnter2D", b);
                    foreach (Component c in b.gameObject.components.ToList()) Send(c, "OnTriggerEnter2D", a);
                }
        }

        static bool Overlap(CircleCollider2D a, CircleCollider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return d.x * d.x + d.y * d.y < (a.radius + b.radius) * (a.radius + b.radius);
        }

        static void Kill(GameObject target)
        {
            // Kill sends neither OnDisable nor OnDestroy, unlike Unity, which sends both to a
            // destroyed object's scripts.
            if (target.destroyed) return;
            target.destroyed = true;
            objects.Remove(target);
            target.transform.parent?.children.Remove(target.transform);
            foreach (Transform child in target.transform.children.ToList()) Kill(child.gameObject);
            routines.RemoveAll(r => r.owner.gameObject == target);
        }

        // Every object not kept by DontDestroyOnLoad goes, then the scene's objects are built.
        static void Load(int index)
        {
            loading = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Kill(o);
            activeScene = scenes[index].name;
            scenes[index].build();
            Wake();
        }
    }
}
