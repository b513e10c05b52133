// A plain stand-in for the Unity engine and TextMeshPro, not the engine: only the members that src/ calls,
// doing the work the scripts rest on. Host.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject original is copied here, unlike Unity's Instantiate, which also
            // takes a component and returns the matching component of the copy.
            GameObject copy = Host.Copy(original as GameObject, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Host.Wake(copy) as T;
        }

        // The copy becomes a child of parent, at the parent's position and rotation.
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Host.Wake(Host.Copy(original as GameObject, parent)) as T;

        // Removes the object at the end of the frame, or once t seconds of game time have passed.
        public static void Destroy(Object obj, float t = 0) => Host.doomed.Add((obj as GameObject, Time.now + t));

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Host.Running().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, destroyed;

        internal GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// SetActive only flips the flag here, unlike Unity, which also sends OnEnable or OnDisable
        /// to the object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Running().Where(o => o.CompareTag(tag)).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class MonoBehaviour : Component
    {
        // Runs to the first yield at once; the rest runs after the frames' Updates.
        public void StartCoroutine(IEnumerator routine) => Host.Resume(new Host.Routine { owner = this, body = routine });

        public void StopCoroutine(IEnumerator routine) => Host.routines.RemoveAll(r => r.body == routine);
    }

    public sealed class Transform : Component
    {
        public Transform parent { get; internal set; }
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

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

        // Moves in the object's own space.
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class Rigidbody2D : Component { public float gravityScale = 1; }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class SpriteRenderer : Component { public bool enabled = true; }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();

        /// <summary>
        /// Play only appends the clip and volume to played and makes no sound, unlike Unity's
        /// AudioSource, which plays the clip.
        /// </summary>
        public void Play() => played.Add((clip, volume));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        // The frame's length times timeScale, so 0 while paused.
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        // True only in the frame the button was pressed.
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
    }

    public static class Application
    {
        internal static bool quit;
        /// <summary>
        /// Quit only sets a flag that Host.QuitCalled reports, unlike Unity's Application.Quit,
        /// which closes the player.
        /// </summary>
        public static void Quit() => quit = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
        /// <summary>
        /// A name not in the build order gives index -1 here, so nothing loads and nothing is
        /// logged, unlike Unity, which logs an error.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.loading = Host.scenes.FindIndex(s => s.name == sceneName);
        public static void LoadSceneAsync(int sceneBuildIndex) => Host.loading = sceneBuildIndex;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text = ""; }
}
