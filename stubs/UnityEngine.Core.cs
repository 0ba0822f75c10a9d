// Stand-in for the Unity engine (UnityEngine): objects, hierarchy, behaviours, coroutines and the simple components.
// Not the engine; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates a small part of the engine's object model. Scene objects register with EngineHost,
    /// keep their transform as the first entry of their component list, and compare equal to null
    /// once destroyed. Behaviours, coroutines, invokes, timing and logging hand their work to
    /// EngineHost, while animation and audio run on its simulated clock rather than real playback.
    /// Screen, camera and application values come from fixed numbers or simple arithmetic on them.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineHost.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// Does nothing in this stub, while Unity keeps the target alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)EngineHost.Clone(original, null, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => EngineHost.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindObjects(typeof(T)).Cast<T>().ToArray();

        internal Object CloneAsset() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineHost.Register(this);
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy =>
            !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) EngineHost.Refresh(this);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.FindObjects(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(o => o.tag == tag);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            if (type == typeof(RectTransform)) return transform as RectTransform ?? ReplaceTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            EngineHost.ApplyDefaults(component, 0);
            if (component is Behaviour behaviour) EngineHost.Refresh(behaviour);
            return component;
        }

        private RectTransform ReplaceTransform()
        {
            Transform old = transform;
            var rect = new RectTransform { gameObject = this };
            old.CopyTo(rect);
            rect.parentValue = old.parentValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rect;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentValue = rect;
            components[0] = transform = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) CollectInChildren(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    // Positions add up through the parents; scale and rotation are kept per object and not combined.
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }

        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public Transform parent { get => parentValue; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void Translate(Vector3 translation) => position += translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.parentValue)
                if (t == this)
                {
                    Debug.LogError("SetParent: " + name + " cannot become a child of itself or of its children");
                    return;
                }
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) EngineHost.Refresh(gameObject);
        }

        // A path of child names ("Body/Frame"); inactive children count, empty parts are skipped.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal void CopyTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            if (this is RectTransform from && other is RectTransform to) to.sizeDelta = from.sizeDelta;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken, started, enableSent;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                EngineHost.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null) EngineHost.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitingFor, continuation;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public static class Time
    {
        public static float deltaTime => (float)EngineHost.delta;
        public static float time => (float)EngineHost.now;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write(message?.ToString() ?? "Null", false);
        public static void LogWarning(object message) => EngineHost.Write("Warning: " + message, false);
        public static void LogError(object message) => EngineHost.Write("Error: " + message, true);
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/PuzzleGame");
            }
        }

        /// <summary>
        /// These three values are fixed in this stub, while Unity reports the platform the player
        /// actually runs on and whether it runs in the editor or on a mobile device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        /// <summary>
        /// Only stored in this stub, and nothing here reads it; Unity uses it to cap the frame
        /// rate.
        /// </summary>
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only writes the address to the log, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Write("OpenURL: " + url, false);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, while Unity gives the size of the real
        /// window or screen, so Camera.aspect and the point conversions below always use these
        /// numbers.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Cursor
    {
        /// <summary>
        /// Only a flag in this stub, while Unity also shows or hides the system cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
    }

    // An orthographic view: orthographicSize world units from the centre to the top edge of the screen.
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get => (float)Screen.width / Screen.height; }

        public static Camera main => EngineHost.FindObjects(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Always maps as an orthographic view and ignores the camera's rotation, orthographic flag
        /// and fieldOfView, unlike Unity, which applies the camera's full projection. For example,
        /// with orthographicSize 5 the 1920-pixel height spans 10 units, so the screen point (1080,
        /// 960) maps to the camera position plus (2.8125, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmitting,
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Empty in this stub and ignores both arguments, while Unity stops emission and, with
        /// StopEmitting, lets the particles already alive finish.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Get-only here, so it stays zero, while Unity lets offset be set; bounds also ignore the
        /// transform's scale and rotation, which Unity applies.
        /// </summary>
        public Vector2 offset { get; }
        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    // Every clip lasts ClipLength seconds of simulated time.
    public class Animation : Behaviour
    {
        internal const float ClipLength = 0.25f;
        internal string clip;
        internal double startTime;

        /// <summary>
        /// Returns a state for any name, unlike Unity, which returns null when no clip of that name
        /// exists.
        /// </summary>
        public AnimationState this[string name] => new AnimationState(this, name);
        public bool isPlaying => clip != null && EngineHost.now - startTime < ClipLength - EngineHost.Epsilon;

        /// <summary>
        /// Accepts any name and always returns true, while Unity returns false when no clip of that
        /// name exists.
        /// </summary>
        public bool Play(string animation)
        {
            if (clip == animation && isPlaying) return true;
            clip = animation;
            startTime = EngineHost.now;
            return true;
        }
    }

    public sealed class AnimationState
    {
        private readonly Animation animation;
        public AnimationState(Animation animation, string name) { this.animation = animation; this.name = name; }

        public string name { get; }

        public float time
        {
            get => animation.clip == name ? (float)(EngineHost.now - animation.startTime) : 0f;
            set { if (animation.clip == name) animation.startTime = EngineHost.now - value; }
        }
    }

    // Starts in "IDLE"; every other state lasts StateLength seconds and then returns to "IDLE".
    public class Animator : Behaviour
    {
        private const float StateLength = 1f;
        private string state = "IDLE";
        private double startTime;

        public void Play(string stateName)
        {
            state = stateName;
            startTime = EngineHost.now;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state != "IDLE" && EngineHost.now - startTime >= StateLength - EngineHost.Epsilon)
            {
                startTime += StateLength;
                state = "IDLE";
            }
            return new AnimatorStateInfo(StringToHash(state), StateLength, (float)((EngineHost.now - startTime) / StateLength));
        }

        internal string StateName
        {
            get
            {
                GetCurrentAnimatorStateInfo(0);
                return state;
            }
        }

        // FNV-1a: stable across runs.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char ch in name) hash = (hash ^ ch) * 16777619;
            return (int)hash;
        }
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(int shortNameHash, float length, float normalizedTime)
        {
            this.shortNameHash = shortNameHash;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public int shortNameHash { get; }
        public float length { get; }
        public float normalizedTime { get; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    // Nothing is heard: playback is a clock that runs to the clip's end; one-shots are only recorded.
    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip on " + name);
            else if (!mute) EngineHost.RecordSound(clip.name);
        }

        internal void Advance(float seconds)
        {
            if (!playing) return;
            time += seconds;
            if (clip == null || time >= clip.length) Stop();
        }
    }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class Placeholder { }
}

namespace TexturePacker
{
    internal static class Placeholder { }
}

namespace TexturePacker_Loader
{
    internal static class Placeholder { }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    internal static class Placeholder { }
}
