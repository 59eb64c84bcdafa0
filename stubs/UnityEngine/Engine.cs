// Stand-in for the Unity engine (not Unity's code): the player loop, time, coroutines, the loop's
// SynchronizationContext, scenes, quit and the log. Engine.Frame() is the host's call that runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();

    internal static readonly List<GameObject> prefabs = new List<GameObject>();

    internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();

    internal static bool building;

    static readonly LoopContext context = new LoopContext();

    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>Set by Application.Quit: the host ends its run.</summary>
    public static bool quit;

    /// <summary>Raised each frame after the coroutines, before awaited work resumes (UniTask's timers hang here).</summary>
    public static event Action frameUpdate;

    /// <summary>Keeps an object out of the scene, as a prefab: never updated, found by physics or Resources.</summary>
    public static GameObject Prefab(GameObject go)
    {
        objects.RemoveAll(o => go.Tree().Contains(o));
        prefabs.Add(go);
        return go;
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02f) && !quit; i++)
        {
            Frame();
        }
    }

    public static void Frame()
    {
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            Time.Advance();
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame here and are skipped
            // whenever timeScale is 0, whereas Unity runs them as many times as whole fixed steps
            // fit into the scaled time that has passed, which can be zero or several in one frame.
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            Each("Update");
            foreach (var behaviour in Behaviours(false))
            {
                foreach (var coroutine in behaviour.coroutines.ToArray())
                {
                    coroutine.Resume();
                }
                behaviour.coroutines.RemoveAll(c => c.done);
            }
            frameUpdate?.Invoke();
            context.Pump();
            Each("LateUpdate");
            foreach (var destroy in destroys.Where(d => d.time <= Time.time).ToArray())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.obj);
            }
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    static MonoBehaviour[] Behaviours(bool enabledOnly = true)
    {
        return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>())
            .Where(b => b.awoken && (b.enabled || !enabledOnly)).ToArray();
    }

    static void Each(string message)
    {
        foreach (var behaviour in Behaviours())
        {
            if (behaviour.started && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, message);
            }
        }
    }

    /// <summary>Calls a message by name on a behaviour, public or private; a method with no parameter is called too.</summary>
    internal static bool Call(MonoBehaviour behaviour, string message, object value = null, bool hasValue = false)
    {
        var type = behaviour.GetType();
        if (!methods.TryGetValue((type, message), out var method))
        {
            for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            }
            methods[(type, message)] = method;
        }
        if (method == null)
        {
            return false;
        }
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            var parameters = method.GetParameters().Length == 1 ? new[] { hasValue ? value : null } : null;
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, parameters, null);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
        return true;
    }

    internal static void Wake(Component component)
    {
        if (component is MonoBehaviour behaviour && !building && !behaviour.awoken && objects.Contains(behaviour.gameObject)
            && behaviour.gameObject.activeInHierarchy)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.enabled)
            {
                Call(behaviour, "OnEnable");
            }
        }
    }

    internal static void Activate(GameObject go)
    {
        foreach (var component in go.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray())
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken)
            {
                if (behaviour.enabled)
                {
                    Call(behaviour, "OnEnable");
                }
            }
            else
            {
                Wake(component);
            }
        }
    }

    internal static void Deactivate(GameObject go)
    {
        foreach (var o in go.Tree().Where(o => o.activeInHierarchy))
        {
            foreach (var behaviour in o.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray())
            {
                behaviour.coroutines.Clear();
                if (behaviour.enabled)
                {
                    Call(behaviour, "OnDisable");
                }
            }
        }
    }

    static void DestroyNow(Object obj)
    {
        if (obj.destroyed)
        {
            return;
        }
        if (obj is Component component)
        {
            Remove(component);
            component.gameObject.components.Remove(component);
            return;
        }
        var go = (GameObject)obj;
        var tree = go.Tree().ToArray();
        foreach (var component1 in tree.SelectMany(o => o.components).ToArray())
        {
            Remove(component1);
        }
        foreach (var o in tree)
        {
            o.destroyed = true;
            objects.Remove(o);
        }
        go.transform.SetParent(null);
    }

    static void Remove(Component component)
    {
        if (component is MonoBehaviour behaviour && behaviour.awoken)
        {
            behaviour.coroutines.Clear();
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnDisable");
            }
            Call(behaviour, "OnDestroy");
        }
        component.destroyed = true;
    }

    /// <summary>Destroys the scene, then builds a new one: no message runs while it is built; then every active
    /// object gets Awake and OnEnable.</summary>
    internal static void Load(Action build)
    {
        foreach (var go in objects.Where(o => o.transform.parent == null).ToArray())
        {
            DestroyNow(go);
        }
        destroys.Clear();
        prefabs.Clear();
        building = true;
        try
        {
            build();
        }
        finally
        {
            building = false;
        }
        foreach (var go in objects.Where(o => o.transform.parent == null).ToArray())
        {
            Activate(go);
        }
    }

    sealed class LoopContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue((d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        internal void Pump()
        {
            (SendOrPostCallback, object)[] work;
            lock (queue)
            {
                work = queue.ToArray();
                queue.Clear();
            }
            foreach (var (callback, state) in work)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

public sealed class Coroutine
{
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

    object waitFor;

    float waitUntil;

    int frame;

    internal bool done;

    internal Coroutine(IEnumerator routine)
    {
        stack.Push(routine);
    }

    internal void Resume()
    {
        if (done || frame == Time.frameCount || (waitFor is Coroutine other && !other.done) || (waitFor is AsyncOperation operation && !operation.isDone)
            || (waitFor is WaitForSeconds && Time.time < waitUntil))
        {
            return;
        }
        Step();
    }

    internal void Step()
    {
        frame = Time.frameCount;
        while (stack.Count > 0)
        {
            var routine = stack.Peek();
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                break;
            }
            if (!more)
            {
                stack.Pop();
                continue;
            }
            waitFor = routine.Current;
            if (waitFor is IEnumerator nested)
            {
                stack.Push(nested);
                continue;
            }
            if (waitFor is WaitForSeconds wait)
            {
                waitUntil = Time.time + wait.seconds;
            }
            return;
        }
        done = true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class AsyncOperation
{
    public bool isDone { get; internal set; }
}

public class ResourceRequest : AsyncOperation
{
    public Object asset { get; internal set; }
}

public static class Resources
{
    /// <summary>Loads the prefab (an object kept out of the scene) named by the path, or its component T.</summary>
    public static ResourceRequest LoadAsync<T>(string path) where T : Object
    {
        // The path is matched only against prefab names and the request is finished at once,
        // whereas Unity looks the path up under a Resources folder and its request can finish on a
        // later frame.
        var prefab = Engine.prefabs.FirstOrDefault(p => p.name == path);
        Object asset = prefab is T ? prefab : prefab?.GetComponent<T>();
        return new ResourceRequest { asset = asset, isDone = true };
    }
}

public static class Time
{
    public static float timeScale = 1;

    public static float deltaTime { get; private set; }

    /// <summary>
    /// Fixed at 0.02 here, whereas Unity measures the real time the last frame took.
    /// </summary>
    public static float unscaledDeltaTime => 0.02f;

    public static float time { get; private set; }

    public static int frameCount { get; private set; }

    internal static void Advance()
    {
        frameCount++;
        // Each frame here lasts exactly 0.02 s, so deltaTime is 0.02 times timeScale, whereas in
        // Unity it comes from the frame's measured duration.
        deltaTime = 0.02f * timeScale;
        time += deltaTime;
    }
}

public static class Application
{
    public static void Quit()
    {
        Engine.quit = true;
    }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void Log(object message, Object context)
    {
        // The context object is ignored here, whereas Unity keeps it with the log entry to point
        // at that object.
        Log(message);
    }

    public static void LogException(Exception exception)
    {
        // Only the exception's type name and message are printed, whereas Unity's log also carries
        // the stack trace.
        Log($"{exception.GetType().Name}: {exception.Message}");
    }
}
