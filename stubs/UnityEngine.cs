// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Video and UnityEngine.Networking):
// only the types and members that the dashboard's scripts call, and the player loop that runs them.
// It is not Unity: the host (example/) builds the scenes in code, and nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum CursorMode { Auto }

    public record struct Color(float r, float g, float b, float a);
    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }
    public record struct Vector2(float x, float y) { public static Vector2 zero => default; }
    public record struct Vector3(float x, float y, float z);
    public record struct Rect(float x, float y, float width, float height);

    //Keeps the Euler angles it was made from
    public record struct Quaternion(float x, float y, float z)
    {
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(x, y, z);
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    //Game time: advanced by the frames that the host runs, not by the clock
    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.125f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string companyName = "DefaultCompany";
        public static string productName = "";
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string openedURL;     //The last URL that OpenURL was asked to open

        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("Roaming", "LocalLow"), companyName, productName);

        public static void OpenURL(string url) => openedURL = url;
    }

    public static class Cursor
    {
        public static Texture2D current;    //The last cursor that was set

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public class Object
    {
        public string name;
        internal bool bDestroyed;

        //A destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (Gone(a) && Gone(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Gone(Object o) => ReferenceEquals(o, null) || o.bDestroyed;

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).bKeep = true;

        //Destroys an object with its children and components, or one component, calling OnDisable and OnDestroy
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.SetActive(false);
                foreach (GameObject child in go.Children()) Destroy(child);
                foreach (Component c in go.components.ToList()) Destroy(c);
                GameObject.all.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.bAwake && !b.bDestroyed) b.Call("OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.bDestroyed = true;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> all = new List<GameObject>();   //Every live object, in the order it was made
        public GameObject parent;
        public List<Component> components = new List<Component>();
        public Transform transform;
        internal bool bKeep;

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            transform = AddComponent<RectTransform>();
            all.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
        internal List<GameObject> Children() => all.Where(g => g.parent == this).ToList();

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? Children().Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool bWasActive = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy != bWasActive) Activate(value);
        }

        //Runs Awake (the first time), OnEnable or OnDisable on the scripts here and below; deactivating stops their coroutines
        internal void Activate(bool bActive)
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (!bActive && !b.bAwake) continue;
                if (!b.bAwake)
                {
                    b.bAwake = true;
                    b.Call("Awake");
                }
                b.Call(bActive ? "OnEnable" : "OnDisable");
                if (!bActive)
                    Player.coroutines.RemoveAll(c => c.owner == b);
            }
            foreach (GameObject child in Children())
                if (child.activeSelf) child.Activate(bActive);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class RectTransform : Transform
    {
        public Rect rect;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool bAwake, bStarted;

        //Calls a life cycle method of the script, if it has one; an exception is logged and the frame goes on, as in Unity
        internal void Call(string sMethod)
        {
            try { GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Player.Step((this, routine, 0));
    }

    public class WaitForSeconds
    {
        internal float fSeconds;
        public WaitForSeconds(float seconds) { fSeconds = seconds; }
    }

    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class CanvasGroup : Component { public float alpha = 1; }
    public class Renderer : Component { public Material material = new Material(); }

    public class Material : Object
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();   //The colours that SetColor was given
        public void EnableKeyword(string keyword) { }
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Animator : Behaviour
    {
        public string played;   //The last state that Play was asked for
        public void Play(string stateName) => played = stateName;
    }

    //The player loop: the host registers its scene loaders and runs frames
    public static class Player
    {
        internal static List<(Behaviour owner, IEnumerator routine, float fResumeAt)> coroutines = new List<(Behaviour, IEnumerator, float)>();

        //Makes persistentDataPath, as Unity does on start, and loads scene 0
        public static void Start(params Action[] sceneLoaders)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            SceneManager.sceneLoaders = sceneLoaders;
            SceneManager.Load(0);
        }

        //One frame: Start for new scripts, Update, the coroutines whose wait is over, then a requested scene load
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<Behaviour> live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in live)
                if (!b.bStarted && b.gameObject.activeInHierarchy)
                {
                    b.bStarted = true;
                    b.Call("Start");
                }
            foreach (Behaviour b in live)
                if (b.gameObject.activeInHierarchy) b.Call("Update");
            foreach (var c in coroutines.ToList())
                if (Time.time >= c.fResumeAt)
                {
                    coroutines.Remove(c);
                    Step(c);
                }
            SceneManager.LoadRequested();
        }

        //Frames for that much game time
        public static void Run(float fSeconds)
        {
            for (int i = (int)Math.Ceiling(fSeconds / Time.deltaTime); i > 0; i--) Frame();
        }

        //Runs a coroutine to its next yield and keeps it until that wait is over
        internal static void Step((Behaviour owner, IEnumerator routine, float fResumeAt) c)
        {
            try
            {
                if (c.routine.MoveNext()) coroutines.Add((c.owner, c.routine, Time.time + ((c.routine.Current as WaitForSeconds)?.fSeconds ?? 0)));
            }
            catch (Exception e) { Debug.Log(e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Action[] sceneLoaders;
        static int iRequested = -1;

        //Loads the scene at the end of this frame
        public static void LoadScene(int sceneBuildIndex) => iRequested = sceneBuildIndex;

        internal static void LoadRequested()
        {
            int i = iRequested;
            iRequested = -1;
            if (i >= 0) Load(i);
        }

        //Destroys what DontDestroyOnLoad did not keep, builds the scene, then wakes its active objects
        internal static void Load(int i)
        {
            foreach (GameObject go in GameObject.all.Where(g => g.parent == null && !g.bKeep).ToList()) Object.Destroy(go);
            int iFirst = GameObject.all.Count;
            sceneLoaders[i]();
            foreach (GameObject go in GameObject.all.Skip(iFirst).Where(g => g.parent == null && g.activeSelf).ToList()) go.Activate(true);
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public double length;   //The clip's length in seconds
        public double time;

        //Plays while active and raises loopPointReached once the clip's length has played
        void Update()
        {
            if (time >= length) return;
            time += Time.deltaTime;
            if (time >= length) loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.Networking
{
    //The scripts only name this namespace; none of its types is called
    internal class UnityWebRequest { }
}
