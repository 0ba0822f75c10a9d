// Stand-in for the Unity engine's player loop: builds a scene, runs frames, feeds input and shows the screen as text.
// Not the engine; see README.md. Used by the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> SoundsPlayed = new List<string>();
        public static Action<string> Output = Console.WriteLine;

        internal const double Epsilon = 1e-6;
        internal static double now, delta = 1.0 / 60;
        internal static int frame;

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float repeat;
        }

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        private static readonly List<string> soundsSinceScreen = new List<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool holdMessages, inEndOfFrame;
        private static GameObject tapTarget;
        private static Touch[] nextTouches;
        private static KeyCode nextKey;

        // ---- Host API ----

        public static void Load(Action buildScene)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            now = 0;
            frame = 0;
            Application.targetFrameRate = 0;
            delta = FrameTime();
            tapTarget = null;
            nextTouches = null;
            nextKey = KeyCode.None;
            Input.EndFrame();
            EventSystem.selected = null;
            Log.Clear();
            Errors.Clear();
            SoundsPlayed.Clear();
            soundsSinceScreen.Clear();
            PlayerPrefs.Reload();

            holdMessages = true;
            try { buildScene(); }
            finally { holdMessages = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) RefreshObject(go);
        }

        public static void Step()
        {
            frame++;
            delta = FrameTime();
            now += delta;
            foreach (AudioSource source in AllComponents<AudioSource>()) source.Advance((float)delta);
            ApplyInput();

            foreach (Behaviour b in AllComponents<Behaviour>())
                if (b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // Only Start and Update are sent each frame here. Unity also sends FixedUpdate and
            // LateUpdate, and scripts never receive those in this host.
            foreach (Behaviour b in AllComponents<Behaviour>())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");

            RunCoroutines(false);
            RunInvokes();
            foreach (ILayoutSelfController layout in AllComponents<ILayoutSelfController>())
                if (layout is Behaviour b && !b.destroyed && b.isActiveAndEnabled)
                    Guard(() => { layout.SetLayoutHorizontal(); layout.SetLayoutVertical(); });
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;

            foreach (var d in destroys.Where(d => d.due <= now + Epsilon).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - Epsilon) Step();
        }

        public static bool Tap(string nameOrPath)
        {
            GameObject target = Find(nameOrPath);
            if (target == null) return false;
            tapTarget = target;
            Step();
            return true;
        }

        public static void Swipe(string direction)
        {
            Vector2 dir = direction switch
            {
                "up" => new Vector2(0, 1),
                "down" => new Vector2(0, -1),
                "left" => new Vector2(-1, 0),
                "right" => new Vector2(1, 0),
                _ => throw new ArgumentException("Swipe direction must be up, down, left or right: " + direction),
            };
            Vector2 centre = ScreenCentre();
            TouchFrame(new Touch { position = centre, phase = TouchPhase.Began });
            TouchFrame(new Touch { position = centre + dir * 200f, deltaPosition = dir * 200f, phase = TouchPhase.Moved });
            TouchFrame(new Touch { position = centre + dir * 400f, deltaPosition = dir * 200f, phase = TouchPhase.Ended });
        }

        public static void Drag(float dx, float dy)
        {
            var step = new Vector2(dx / 10f, dy / 10f);
            Vector2 position = ScreenCentre();
            for (int i = 0; i < 10; i++)
            {
                position += step;
                TouchFrame(new Touch { position = position, deltaPosition = step, phase = TouchPhase.Moved });
            }
        }

        public static void Pinch(float pixels)
        {
            var step = new Vector2(pixels / 20f, 0f);
            Vector2 left = ScreenCentre() - new Vector2(100f, 0f), right = ScreenCentre() + new Vector2(100f, 0f);
            for (int i = 0; i < 10; i++)
            {
                left -= step;
                right += step;
                TouchFrame(new Touch { position = left, deltaPosition = -step, phase = TouchPhase.Moved },
                           new Touch { position = right, deltaPosition = step, phase = TouchPhase.Moved });
            }
        }

        public static void Key(KeyCode key)
        {
            nextKey = key;
            Step();
        }

        public static string Screen()
        {
            var text = new StringBuilder();
            foreach (GameObject root in Roots()) Describe(root, "", text);
            foreach (AudioSource source in AllComponents<AudioSource>())
                if (source.isPlaying && source.clip != null && source.gameObject.activeInHierarchy)
                    text.Append("music: ").Append(source.clip.name).Append(source.mute ? " (muted)" : "").Append('\n');
            if (soundsSinceScreen.Count > 0) text.Append("sounds: ").Append(string.Join(", ", soundsSinceScreen)).Append('\n');
            soundsSinceScreen.Clear();
            return text.ToString();
        }

        public static GameObject[] Roots() => objects.Where(o => o.transform.parent == null).ToArray();

        // A path "A/B/C" starts at a root named A, else at any object named A; a plain name is the first active object
        // with that name, preferring one with a Button or Collider2D.
        public static GameObject Find(string nameOrPath)
        {
            string[] parts = (nameOrPath ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            if (parts.Length > 1)
                return objects.Where(o => o.name == parts[0]).OrderBy(o => o.transform.parent == null ? 0 : 1)
                    .Select(o => FindPath(o, parts, 1)).FirstOrDefault(o => o != null);
            var matches = objects.Where(o => o.name == parts[0] && o.activeInHierarchy).ToList();
            return matches.FirstOrDefault(o => o.GetComponent<Button>() != null || o.GetComponent<Collider2D>() != null)
                ?? matches.FirstOrDefault();
        }

        // The last image drawn (children over parents, later siblings over earlier ones) whose box holds the screen point.
        internal static GameObject DrawnAt(Vector2 screenPoint)
        {
            Vector3 p = Camera.main != null ? Camera.main.ScreenToWorldPoint(screenPoint) : (Vector3)(screenPoint - ScreenCentre());
            GameObject top = null;
            void Visit(GameObject go)
            {
                if (!go.activeSelf) return;
                if (go.transform is RectTransform r && go.GetComponent<Image>() is Image image && image.enabled
                    && Mathf.Abs(p.x - r.position.x) <= r.sizeDelta.x / 2f && Mathf.Abs(p.y - r.position.y) <= r.sizeDelta.y / 2f)
                    top = go;
                foreach (Transform child in go.transform.children) Visit(child.gameObject);
            }
            foreach (GameObject root in Roots()) Visit(root);
            return top;
        }

        // ---- Objects ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void QueueDestroy(Object target, float seconds)
        {
            if ((object)target != null) destroys.Add((target, now + seconds));
        }

        internal static void DestroyNow(Object target)
        {
            if ((object)target == null || target.destroyed) return;
            if (target is Transform)
            {
                Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject instead");
                return;
            }
            if (target is Component component)
            {
                if (component is Behaviour b) Retire(b);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(target is GameObject go))
            {
                target.destroyed = true;
                return;
            }
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) Retire(b);
            go.transform.parentValue?.children.Remove(go.transform);
            go.transform.parentValue = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        // OnDisable and OnDestroy, then its coroutines and invokes end.
        private static void Retire(Behaviour b)
        {
            if (b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            if (b.awoken) Send(b, "OnDestroy");
            if (b is MonoBehaviour mb)
            {
                StopCoroutines(mb, c => true);
                CancelInvokes(mb, null);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, tree);
        }

        private static IEnumerable<T> AllComponents<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in objects) found.AddRange(go.components.OfType<T>());
            return found;
        }

        // ---- Messages ----

        // Sends Awake / OnEnable / OnDisable to a subtree whose activeInHierarchy may have changed.
        internal static void Refresh(GameObject go)
        {
            if (holdMessages) return;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree) RefreshObject(g);
        }

        private static void RefreshObject(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) Refresh(b);
        }

        internal static void Refresh(Behaviour b)
        {
            if (holdMessages || b.destroyed) return;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool active = !b.destroyed && b.gameObject.activeInHierarchy;
            if (active && b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            else if (!(active && b.enabled) && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour mb) StopCoroutines(mb, c => true);
        }

        private static void Send(Behaviour b, string message)
        {
            MethodInfo method = FindMethod(b.GetType(), message);
            if (method != null) Call(b, method);
        }

        private static void Call(Behaviour b, MethodInfo method)
        {
            object result = null;
            Guard(() => result = method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null));
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Awake and Update included. Unity does this for Start but not for Awake or Update.
            if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        // A parameterless instance method, private or public, declared on the script or its base scripts.
        private static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && !IsEngineBase(t); t = t.BaseType)
                found = t.GetMethod(name, Fields, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        private static bool IsEngineBase(Type t) =>
            t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);

        // ---- Coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was called with a null routine on " + owner.name);
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && match(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                if (co.continuation != null && !co.continuation.done) Advance(co.continuation);
                return;
            }
            object yielded = co.routine.Current;
            co.waitingFor = null;
            co.endOfFrame = false;
            co.resumeFrame = frame + 1;
            co.resumeTime = 0;
            if (yielded is IEnumerator nested) yielded = co.owner.StartCoroutine(nested);
            if (yielded is WaitForSeconds wait) co.resumeTime = now + wait.seconds;
            else if (yielded is WaitForEndOfFrame)
            {
                co.endOfFrame = true;
                co.resumeFrame = inEndOfFrame ? frame + 1 : frame;
            }
            else if (yielded is Coroutine child && !child.done)
            {
                co.waitingFor = child;
                child.continuation = co;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitingFor != null || co.endOfFrame != endOfFrame) continue;
                if (frame < co.resumeFrame || now < co.resumeTime - Epsilon) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) StopCoroutines(co.owner, c => c == co);
                else Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            MethodInfo method = FindMethod(owner.GetType(), name);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, name = name, method = method, due = now + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.Where(i => now >= i.due - Epsilon).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.due += inv.repeat;
                else invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) return original.CloneAsset();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool held = holdMessages;
            holdMessages = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            else copy.transform.localPosition = source.transform.position;
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            holdMessages = held;
            Refresh(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            source.transform.CopyTo(go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = go;
                go.components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform copy = CopyTree(child.gameObject, map).transform;
                copy.parentValue = go.transform;
                go.transform.children.Add(copy);
            }
            return go;
        }

        // Instance fields of the script and its base scripts; references into the copied tree are redirected.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Copies every instance field, including private and [NonSerialized] ones. Unity's
            // Instantiate copies only serialized fields, so in Unity the other fields keep the
            // values set by their initializers.
            for (Type t = from.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Fields))
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Delegate d:
                    return d.Target is Object target && map.TryGetValue(target, out Object newTarget)
                        ? Delegate.CreateDelegate(d.GetType(), newTarget, d.Method)
                        : d;
                case UnityEventBase e:
                    return e.CopyWith(d => (Delegate)CopyValue(d, map));
                case Array a when a.Rank == 1:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) is Object item) array.SetValue(CopyValue(item, map), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(item is Object o ? CopyValue(o, map) : item);
                    return copy;
                default:
                    return value;
            }
        }

        // ---- Serialized field defaults ----

        // Public and [SerializeField] fields left null get "", an empty array or List, or a new [Serializable] object.
        internal static void ApplyDefaults(object target, int depth)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Fields))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    if (field.GetValue(target) != null) continue;
                    object value = DefaultFor(field.FieldType, depth);
                    if (value != null) field.SetValue(target, value);
                }
        }

        private static object DefaultFor(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (!type.IsClass || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return null;
            if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System")) return null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object value = Activator.CreateInstance(type, true);
            if (!(value is UnityEventBase)) ApplyDefaults(value, depth + 1);
            return value;
        }

        // ---- Input ----

        // As the EventSystem's raycast does, a tap lands on what is drawn on top: a child Selectable that lies over the
        // whole object (such as a lock over its button).
        private static GameObject Topmost(GameObject target)
        {
            if (target == null || !(target.transform is RectTransform rect)) return target;
            GameObject top = target;
            foreach (Selectable child in target.GetComponentsInChildren<Selectable>())
                if (child.transform is RectTransform r && child.gameObject != target && Vector3.Distance(r.position, rect.position) < 0.5f
                    && r.sizeDelta.x >= rect.sizeDelta.x && r.sizeDelta.y >= rect.sizeDelta.y)
                    top = child.gameObject;
            return top;
        }

        private static void ApplyInput()
        {
            if (nextTouches != null) Input.touchList = nextTouches;
            if (nextKey != KeyCode.None) Input.keysDown.Add(nextKey);
            nextTouches = null;
            nextKey = KeyCode.None;
            GameObject target = Topmost(tapTarget);
            tapTarget = null;
            if (target == null) return;

            Camera camera = Camera.main;
            Vector3 p = target.transform.position;
            Input.mouse = camera != null ? camera.WorldToScreenPoint(p) : p + (Vector3)ScreenCentre();
            Input.mouseDown = true;

            Selectable selectable = target.GetComponentInParent<Selectable>();
            EventSystem.selected = selectable != null ? selectable.gameObject : null;
            if (selectable is Button button && button.interactable && button.isActiveAndEnabled) Guard(button.onClick.Invoke);

            Collider2D collider = target.GetComponentInParent<Collider2D>();
            if (collider != null && collider.isActiveAndEnabled)
                foreach (MonoBehaviour mb in collider.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Send(mb, "OnMouseDown");
        }

        private static void TouchFrame(params Touch[] touches)
        {
            nextTouches = touches;
            Step();
        }

        private static Vector2 ScreenCentre() => new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

        // ---- Screen and log ----

        private static GameObject FindPath(GameObject start, string[] parts, int index)
        {
            if (index == parts.Length) return start.activeInHierarchy ? start : null;
            foreach (Transform child in start.transform.children)
                if (child.name == parts[index])
                {
                    GameObject found = FindPath(child.gameObject, parts, index + 1);
                    if (found != null) return found;
                }
            return null;
        }

        private static void Describe(GameObject go, string parentPath, StringBuilder text)
        {
            if (!go.activeSelf) return;
            string path = parentPath.Length == 0 ? go.name : parentPath + "/" + go.name;
            var line = new StringBuilder();
            Text label = go.GetComponent<Text>();
            if (label != null && label.enabled) line.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            Button button = go.GetComponent<Button>();
            if (button != null) line.Append(button.interactable && button.enabled ? " [button]" : " [button, off]");
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
                line.Append(string.IsNullOrEmpty(image.sprite.name) ? " [image]" : " [image: " + image.sprite.name + "]");
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && (line.Length > 0 || animator.StateName != "IDLE")) line.Append(" [animator: ").Append(animator.StateName).Append(']');
            Camera camera = go.GetComponent<Camera>();
            if (camera != null && camera != Camera.main)
                line.Append(" [camera: size ").Append(camera.orthographicSize.ToString("0.##")).Append(" at (").Append(go.transform.position.x.ToString("0.#")).Append(", ").Append(go.transform.position.y.ToString("0.#")).Append(")]");
            if (line.Length > 0 && go.GetComponent<Collider2D>() != null)
                line.Append(" at (").Append(Mathf.RoundToInt(go.transform.localPosition.x)).Append(", ").Append(Mathf.RoundToInt(go.transform.localPosition.y)).Append(')');
            if (line.Length > 0) text.Append(path).Append(line).Append('\n');
            foreach (Transform child in go.transform.children) Describe(child.gameObject, path, text);
        }

        internal static void RecordSound(string name)
        {
            SoundsPlayed.Add(name);
            soundsSinceScreen.Add(name);
        }

        internal static void Write(string line, bool error)
        {
            Log.Add(line);
            if (error) Errors.Add(line);
            Output?.Invoke(line);
        }

        // Runs game code; an exception is logged with its type, message and the game method it came from.
        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                MethodBase where = new StackTrace(e).GetFrames()?.Select(f => f.GetMethod())
                    .FirstOrDefault(m => m?.DeclaringType != null && m.DeclaringType.Assembly != typeof(object).Assembly
                                         && m.DeclaringType.Assembly != typeof(EngineHost).Assembly);
                Write("Error: " + e.GetType().Name + ": " + e.Message + (where != null ? " (in " + MethodName(where) + ")" : ""), true);
            }
        }

        // "GameController.ShowWorlds" also for the compiler's iterator class "GameController+<ShowWorlds>d__5".
        private static string MethodName(MethodBase method)
        {
            Type type = method.DeclaringType;
            string name = method.Name;
            if (type.Name.StartsWith("<") && type.DeclaringType != null)
            {
                name = type.Name.Substring(1, type.Name.IndexOf('>') - 1);
                type = type.DeclaringType;
            }
            return type.Name + "." + name;
        }

        /// <summary>
        /// Each frame advances a fixed time: 1/targetFrameRate seconds, or 1/60 s when no rate is
        /// set. In Unity, deltaTime is the measured time of the previous frame and varies from
        /// frame to frame.
        /// </summary>
        private static double FrameTime() => 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
    }
}
