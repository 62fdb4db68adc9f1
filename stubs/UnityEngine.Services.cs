// Stand-in for the Unity engine's services (UnityEngine): Debug, Application, Screen, Input, Camera,
// Animator, Renderer and Material, Resources, JsonUtility (handed on to Newtonsoft.Json), WWW and GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);

        /// <summary>
        /// Prints the exception's type, its message and only the first line of its stack trace,
        /// whereas Unity's console shows the whole trace.
        /// </summary>
        public static void LogException(Exception e) =>
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace?.Split('\n').FirstOrDefault()?.TrimEnd());
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Both paths are the current working directory here; in Unity they are separate folders,
        /// one for the build's data and one for the user's data.
        /// </summary>
        public static string dataPath => Directory.GetCurrentDirectory();
        public static string persistentDataPath => Directory.GetCurrentDirectory();
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920x1080 whatever the window, where Unity reports the current
        /// resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode { A, D, I, J, K, L, S, W }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
        public static Vector3 mousePosition => Engine.mousePosition;
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() => Engine.Layout();
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Bools, triggers, and a current state that a trigger moves through the scene's table.</summary>
    public class Animator : Behaviour
    {
        public string entryState = "", state = "";
        public Dictionary<string, string> transitions = new Dictionary<string, string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A trigger changes the state at once, and only if transitions names it; Unity holds a
        /// trigger until the state machine consumes it.
        /// </summary>
        public void SetTrigger(string name) { if (transitions.TryGetValue(name, out string s)) state = s; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void Rebind() { bools.Clear(); state = entryState; }
    }

    public class Material : Object
    {
        public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A TextAsset from the Resources folder beside the build, or null.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsNotSerialized).Cast<MemberInfo>().ToList();

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                JsonObjectContract c = base.CreateObjectContract(t);
                c.DefaultCreator ??= () => RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    /// <summary>Reads a path, a file:// URL or an http(s) URL.</summary>
    public class WWW : CustomYieldInstruction
    {
        public string text { get; } = "";

        public WWW(string url)
        {
            try
            {
                // Reads synchronously in the constructor and only logs failures, unlike Unity's
                // WWW, which loads in the background and reports errors through its error
                // property.
                text = url.StartsWith("http://") || url.StartsWith("https://")
                    ? new HttpClient().GetStringAsync(url).Result
                    : File.ReadAllText(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
            }
            catch (Exception e) { Debug.LogError(e.Message); }
        }

        public override bool keepWaiting => false;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Keeps what it drew this frame for the printout.</summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.labels.Add(text);
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToList()) c(arg0); }
    }
}
