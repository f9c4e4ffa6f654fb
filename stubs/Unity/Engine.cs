// Stand-in for Unity's player loop, coroutine scheduler and scene loading. Not Unity: the host
// drives frames with Engine.Frame and registers a builder for each scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string pendingScene;
        private static int suspended;

        /// <summary>Every live object, roots first, depth first.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToList())
                foreach (GameObject go in Hierarchy(root))
                    yield return go;
        }

        /// <summary>The object and everything under it, depth first.</summary>
        public static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject inner in Hierarchy(child.gameObject))
                    yield return inner;
        }

        /// <summary>Destroys every object quietly and forgets the coroutines, scene builders and the clock
        /// (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllObjects())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            roots.Clear();
            coroutines.Clear();
            sceneBuilders.Clear();
            pendingScene = null;
            suspended = 0;
            Time.Reset();
            InputSystem.Touchscreen.current = null;
        }

        internal static IDisposable SuspendMessages()
        {
            suspended++;
            return new Resume();
        }

        private sealed class Resume : IDisposable
        {
            public void Dispose() => suspended--;
        }

        /// <summary>Sends Awake and OnEnable to every component that is now active in the hierarchy.</summary>
        internal static void Awaken(GameObject go)
        {
            if (suspended > 0) return;
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) Awaken(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (suspended > 0 || c.destroyed || !(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b) DisableBehaviour(b);
            foreach (Transform child in go.transform.children.ToList())
                Disable(child.gameObject);
        }

        internal static void DisableBehaviour(Behaviour b, bool stopCoroutines = true)
        {
            if (stopCoroutines) StopCoroutines(b);
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Send(b, "OnDisable");
        }

        private static object Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                return method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(Component owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object wait = c.routine.Current;
            c.wait = wait;
            c.frame = Time.frameCount;
            switch (wait)
            {
                case WaitForSeconds w: c.until = Time.time + w.seconds; break;
                case WaitForSecondsRealtime w: c.until = Time.realtimeSinceStartup + w.waitTime; break;
                // An async operation is finished on the spot in this stub, so the routine resumes
                // on the next frame, while Unity resumes it only once the operation has really
                // completed over later frames.
                case AsyncOperation op: op.Complete(); break;
                case IEnumerator nested: c.wait = StartCoroutine(c.owner, nested); break;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.until;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartup >= c.until;
                case Coroutine other: return !endOfFrame && (other == null || other.done);
                default: return !endOfFrame && Time.frameCount > c.frame;
            }
        }

        /// <summary>Runs one frame of dt seconds: Start, Update, coroutines, end-of-frame waits, then a
        /// requested scene load.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            // Only Start and Update are sent here; unlike Unity's player loop, there are no
            // FixedUpdate or LateUpdate calls, so behaviours relying on them never get those
            // messages.
            foreach (MonoBehaviour b in live)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");
            foreach (bool endOfFrame in new[] { false, true })
                foreach (Coroutine c in coroutines.ToList())
                    if (!c.done && Ready(c, endOfFrame)) Step(c);
            if (pendingScene != null) LoadNow();
        }

        /// <summary>Runs frames of dt seconds until the given time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        private static List<MonoBehaviour> LiveBehaviours() =>
            AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        private static void LoadNow()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.ToList())
                if (!root.keptOnLoad) Object.Destroy(root);
            var before = new HashSet<GameObject>(roots);
            // A scene name with no registered builder throws KeyNotFoundException here after the
            // old roots are already destroyed, while Unity logs an error that the scene isn't in
            // the build settings and keeps the current scene.
            using (SuspendMessages()) sceneBuilders[scene]();
            foreach (GameObject root in roots.Where(r => !before.Contains(r)).ToList())
                if (root.activeInHierarchy) Awaken(root);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Component owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) => waitTime = time;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
        internal virtual void Complete() { }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // Real time here advances by exactly dt each frame rather than by the wall clock, so
            // frames of 1/30 s move realtimeSinceStartup by 1/30 s however long they actually
            // take.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Registers the host's builder for a scene (what Unity reads from a scene file).</summary>
        public static void AddSceneBuilder(string sceneName, System.Action build) => Engine.sceneBuilders[sceneName] = build;

        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
