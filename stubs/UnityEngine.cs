// Stand-in for the Unity engine (UnityEngine): objects and their hierarchy, Instantiate and Destroy,
// the messages, coroutines and simulated time of the player loop. Plain: only what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);
        public static void Destroy(Object o) { if (o) Engine.doomed.Add(o); }
        public static void DestroyImmediate(Object o) => Engine.Kill(o);
        public static Object FindObjectOfType(Type type) =>
            Engine.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        bool active = true;
        string objectName;
        public Transform transform { get; private set; }
        public override string name { get => objectName; set => objectName = value; }

        /// <summary>A new root object; typeof(RectTransform) among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] types)
        {
            objectName = name;
            transform = (Transform)Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.roots.Add(transform);
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        /// <summary>Public lists and arrays start empty, as the engine's serializer leaves them.</summary>
        Component Attach(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            c.gameObject = this;
            components.Add(c);
            if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public Component AddComponent(Type t) => Attach((Component)Activator.CreateInstance(t));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() =>
            Engine.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // Only activation has an effect: Awake goes to scripts not yet woken, and no OnEnable
            // or OnDisable is ever sent, unlike Unity.
            if (value && !Engine.loading && activeInHierarchy) Engine.WakeAll(this);
        }

        /// <summary>
        /// Any tag string is accepted and an unknown one gives null, where Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);

        /// <summary>Calls the named method, private ones too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A missing method is skipped without a message, where Unity's SendMessage logs an
                // error by default; a method with no parameters is called without the value.
                if (m != null) Engine.Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            // Turning a behaviour on only runs the internal OnEnabled hook, which lays out layout
            // groups; scripts get no OnEnable or OnDisable here.
            set { bool was = isEnabled; isEnabled = value; if (value && !was) OnEnabled(); }
        }
        internal virtual void OnEnabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        /// <summary>Finds a descendant by names joined with "/", one level a name.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Siblings().Remove(this);
            parentTransform = p;
            Siblings().Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        List<Transform> Siblings() => parentTransform == null ? Engine.roots : parentTransform.children;
        public int GetSiblingIndex() => Siblings().IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            if (relativeTo == Space.Self) Rotate(x, y, z);
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    /// <summary>A UI object on the 1920x1080 overlay: position is its centre in screen pixels.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>The screen rect; with stretch anchors it is the parent's.</summary>
        public Rect rect => anchorMin != anchorMax && parent is RectTransform p
            ? p.rect
            : new Rect(position.x - sizeDelta.x / 2, position.y - sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame, fixedStep;
        internal bool done;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Time is simulated: each Engine.Frame adds one frame length regardless of wall-clock
        /// time, while FixedUpdate code sees fixedDeltaTime, as in Unity.
        /// </summary>
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : (float)Engine.frameDelta;
        public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
        public static int frameCount => Engine.frame;
    }

    /// <summary>
    /// Stand-in only: the player loop that the engine would run, driven by example/ and tests/.
    /// A frame is 1/Application.targetFrameRate s (60 until set); FixedUpdate runs every 0.02 s.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading, inFixed;
        internal static double time, fixedTime, frameDelta = 1.0 / 60;
        internal static int frame, fixedStep;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static readonly List<string> labels = new List<string>();

        public static IEnumerable<GameObject> Roots => roots.Select(t => t.gameObject).ToList();

        /// <summary>Clears the world, builds a scene with Awake held back, then wakes it, as loading a scene does.</summary>
        public static void Load(Action build)
        {
            foreach (Transform t in roots.ToList()) Kill(t.gameObject);
            coroutines.Clear(); doomed.Clear(); keys.Clear(); labels.Clear();
            time = fixedTime = 0; frame = fixedStep = 0;
            Application.targetFrameRate = -1;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject g in Roots) if (g.activeInHierarchy) WakeAll(g);
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time + 1e-9 < end) Frame();
        }

        public static void Frame()
        {
            // A frame lasts exactly 1/targetFrameRate s, or 1/60 s when that is -1 or 0; at 30 fps
            // the 0.02 s FixedUpdate step runs once or twice a frame (time 0.0333 s holds one
            // step, 0.0667 s brings two more).
            frameDelta = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            frame++;
            time += frameDelta;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedStep++;
                inFixed = true;
                try { Send("FixedUpdate"); Resume(true); }
                finally { inFixed = false; }
            }
            // The loop sends FixedUpdate, Update and OnGUI only: there is no LateUpdate, and OnGUI
            // runs once a frame rather than once per GUI event as in Unity.
            Send("Update");
            Resume(false);
            labels.Clear();
            Send("OnGUI");
            Layout();
            foreach (Object o in doomed.ToList()) Kill(o);
            doomed.Clear();
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static IEnumerable<GameObject> Active() => Roots.SelectMany(Subtree).Where(g => g.activeInHierarchy);

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if (!b.started) { b.started = true; Call(b, "Start"); }
                Call(b, message);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
        }

        internal static void WakeAll(GameObject g)
        {
            foreach (GameObject o in Subtree(g).Where(o => o.activeInHierarchy).ToList())
                foreach (Component c in o.components.ToList()) Wake(c);
        }

        static void Call(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(b.GetType(), message)] = m;
            }
            if (m == null) return;
            object r = Invoke(b, m, null);
            if (r is IEnumerator e) b.StartCoroutine(e);
        }

        /// <summary>A script's exception is printed, as the engine's console would, and the loop goes on.</summary>
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Step(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.frame = frame;
                c.fixedStep = fixedStep;
                c.until = time + (c.wait is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }

        static void Resume(bool fixedPhase)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.wait is WaitForFixedUpdate
                    ? fixedPhase && fixedStep > c.fixedStep
                    : !fixedPhase && frame > c.frame && time + 1e-9 >= c.until && !(c.wait is Coroutine o && !o.done);
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Layout()
        {
            foreach (UI.LayoutGroup l in Active().SelectMany(g => g.components.OfType<UI.LayoutGroup>()).ToList())
                if (l.enabled) l.Lay();
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                Transform t = g.transform;
                (t.parent == null ? roots : t.parent.children).Remove(t);
                foreach (GameObject d in Subtree(g).ToList())
                {
                    d.destroyed = true;
                    foreach (Component c in d.components) c.destroyed = true;
                }
            }
            else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            else o.destroyed = true;
        }

        /// <summary>
        /// Copies a hierarchy with its components: references inside it point into the copy, lists
        /// and serializable objects are copied, listeners added at run time are not.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in Subtree(original))
            {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            foreach (KeyValuePair<object, object> kv in map.ToList()) CopyFields(kv.Key, kv.Value, map);
            GameObject copy = (GameObject)map[original];
            copy.name = original.name + "(Clone)";
            copy.transform.parentTransform = null;
            copy.transform.SetParent(parent, false);
            if (!loading && copy.activeInHierarchy) WakeAll(copy);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object || v is string || v is Delegate || t.IsValueType) return v;
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t);
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CloneValue(e, map));
                return copy;
            }
            if (v is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CloneValue(e.Value, map);
                return copy;
            }
            if (!t.IsSerializable) return v;
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = obj;
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
