// Stand-in for the game engine (UnityEngine): the host that runs the scripts. The frame loop with its lifecycle
// messages, coroutines and invokes, simulated time, scenes, input set by the host, PlayerPrefs in memory,
// Resources registered by the host, the log, and the application and screen flags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  internal interface IEngineTick { void EngineTick(float deltaTime); }

  public class UnityException : Exception { public UnityException(string message) : base(message) { } }

  public class YieldInstruction { }
  public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
  public class WaitForFixedUpdate : YieldInstruction { }
  public class WaitForEndOfFrame : YieldInstruction { }

  public class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    internal object waitingFor;
    internal float resumeAt;
    internal bool done;
  }

  public class AsyncOperation : YieldInstruction {
    public bool isDone { get; internal set; }
    /// <summary>
    /// Stays at 0.9 from the request until the load runs and then becomes 1. In Unity, progress
    /// rises from 0 while the scene loads.
    /// </summary>
    public float progress { get { return isDone ? 1f : 0.9f; } }
  }

  /// The host's side of the engine: what the editor and player do around the scripts. Scenes are registered
  /// by name with a build action; Step runs one frame.
  public static class Host {
    public const float FrameTime = 0.02f;
    static List<GameObject> objects = new List<GameObject>();
    static List<Coroutine> coroutines = new List<Coroutine>();
    static List<Invocation> invokes = new List<Invocation>();
    static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
    static List<Component> pendingStart = new List<Component>();
    static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
    static Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
    static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
    static string pendingScene;
    static AsyncOperation pendingOperation;
    static float fixedAccumulator;
    internal static bool inFixedStep;

    public static readonly List<string> Log = new List<string>();
    public static readonly List<Exception> Exceptions = new List<Exception>();
    public static bool PrintLog = true;
    public static bool QuitRequested;
    public static readonly List<float> Vibrations = new List<float>();

    class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

    /// Clears every object, scene, resource, preference and input: a fresh engine.
    public static void Reset() {
      foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
      objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingStart.Clear();
      scenes.Clear(); resources.Clear(); Log.Clear(); Exceptions.Clear(); Debug.Lines.Clear(); Vibrations.Clear();
      pendingScene = null; pendingOperation = null; fixedAccumulator = 0f; QuitRequested = false;
      Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); GUI.Reset(); AudioSource.Played.Clear(); Physics.ResetState();
      Application.loadedLevel = 0; Application.loadedLevelName = "";
    }

    internal static void Register(GameObject go) { objects.Add(go); }
    internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed && !o.isAsset).ToArray(); }

    /// Makes a GameObject (parented before any component is added) for the host to build scenes and prefabs.
    public static GameObject Create(string name, Transform parent = null) {
      GameObject go = new GameObject(name);
      if (parent != null) go.transform.SetParent(parent, false);
      return go;
    }

    /// Turns a built (inactive) hierarchy into an asset, a prefab: never ticked and never found; its copies are live.
    public static T MakeAsset<T>(T obj) where T : Object {
      GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
      if (go != null) {
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
        go.isAsset = true;
        go.SetActiveUnchecked();
      } else {
        obj.isAsset = true;
      }
      return obj;
    }
    static void SetActiveUnchecked(this GameObject go) {
      typeof(GameObject).GetField("active", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go, true);
    }

    public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
    public static void RegisterResource(string path, Object asset) {
      if (!resources.ContainsKey(path)) resources[path] = new List<Object>();
      resources[path].Add(asset);
      if (asset is GameObject || asset is Component) MakeAsset(asset);
      else asset.isAsset = true;
    }
    internal static IEnumerable<Object> Resources(string path) {
      return resources.Where(r => r.Key == path || r.Key.StartsWith(path.TrimEnd('/') + "/") || path == "").SelectMany(r => r.Value);
    }

    /// Loads a scene now, as the player does at start.
    public static void LoadScene(string name) {
      int index = scenes.FindIndex(s => s.Key == name);
      if (index < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
      foreach (GameObject go in objects.ToArray())
        if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
      objects.RemoveAll(o => o.destroyed);
      Application.loadedLevel = index;
      Application.loadedLevelName = name;
      Time.levelLoadTime = Time.time;
      scenes[index].Value();
    }
    internal static AsyncOperation RequestLoad(string name) {
      pendingScene = name;
      pendingOperation = new AsyncOperation();
      return pendingOperation;
    }
    internal static string SceneName(int index) { return scenes[index].Key; }

    public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
    public static void RunSeconds(float seconds) { Step(Mathf.CeilToInt(seconds / FrameTime)); }

    static void Frame() {
      Time.BeginFrame(FrameTime);
      foreach (Component c in pendingStart.ToArray()) RunStart(c);

      fixedAccumulator += FrameTime * Time.timeScale;
      while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
        fixedAccumulator -= Time.fixedDeltaTime;
        inFixedStep = true;
        ForEachBehaviour("FixedUpdate");
        inFixedStep = false;
        Physics.Simulate(Time.fixedDeltaTime);
        RunCoroutines(c => c.waitingFor is WaitForFixedUpdate);
      }

      ForEachBehaviour("Update");
      foreach (Component c in Active<Component>())
        if (c is IEngineTick tick && (!(c is Behaviour b) || b.enabled)) Guard(c, () => tick.EngineTick(Time.deltaTime));
      RunCoroutines(c => c.waitingFor == null || (c.waitingFor is WaitForSeconds && Time.time >= c.resumeAt)
        || (c.waitingFor is Coroutine inner && inner.done) || (c.waitingFor is AsyncOperation op && op.isDone));
      RunInvokes();
      ForEachBehaviour("LateUpdate");
      // OnGUI runs once per frame here, while Unity calls it several times a frame, once for each
      // GUI event such as layout and repaint.
      ForEachBehaviour("OnGUI");
      RunCoroutines(c => c.waitingFor is WaitForEndOfFrame);

      GUI.EndFrame();
      Input.EndFrame();
      foreach (var d in destroyQueue.ToArray())
        if (Time.time >= d.Value) { destroyQueue.Remove(d); if (d.Key) DestroyNow(d.Key); }
      objects.RemoveAll(o => o.destroyed);
      if (pendingScene != null) {
        string scene = pendingScene; AsyncOperation op = pendingOperation;
        pendingScene = null; pendingOperation = null;
        if (scenes.Any(x => x.Key == scene)) LoadScene(scene);
        else Debug.LogError("Level '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
        op.isDone = true;
      }
    }

    static IEnumerable<T> Active<T>() where T : Component {
      return objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>().ToArray());
    }
    static void ForEachBehaviour(string method) {
      foreach (MonoBehaviour mb in Active<MonoBehaviour>())
        if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method, null, false);
    }

    // ---- lifecycle ----
    internal static void Activate(GameObject go) {
      foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
      foreach (Transform child in go.transform.children.ToArray())
        if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
    }
    internal static void Wake(Component c) {
      if (!c.awoken) {
        c.awoken = true;
        if (c is MonoBehaviour) Call((MonoBehaviour)c, "Awake", null, false);
      }
      if (c.destroyed || !c.gameObject.activeInHierarchy) return;
      if (!(c is Behaviour b) || b.enabled) Enable(c);
    }
    internal static void Enable(Component c) {
      if (c.enabledCalled) return;
      c.enabledCalled = true;
      if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c);
      if (c is MonoBehaviour mb) Call(mb, "OnEnable", null, false);
    }
    internal static void Disable(Component c) {
      if (!c.enabledCalled) return;
      c.enabledCalled = false;
      if (c is MonoBehaviour mb) Call(mb, "OnDisable", null, false);
    }
    internal static void Deactivate(GameObject go) {
      foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
      foreach (Component c in go.components.ToArray()) {
        Disable(c);
        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
      }
    }
    static void RunStart(Component c) {
      pendingStart.Remove(c);
      if (c.started || c.destroyed || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) {
        if (!c.started && !c.destroyed) pendingStart.Add(c);
        return;
      }
      c.started = true;
      if (c is MonoBehaviour mb) Call(mb, "Start", null, false);
    }

    // ---- destruction ----
    internal static void ScheduleDestroy(Object obj, float delay) {
      destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
    }
    internal static void DestroyNow(Object obj) {
      if (obj.destroyed) return;
      if (obj is GameObject go) {
        if (go.activeInHierarchy) Deactivate(go);
        foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
        foreach (Component c in go.components.ToArray()) DestroyComponent(c);
        if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        go.destroyed = true;
      } else if (obj is Component c) {
        if (c is Transform) { DestroyNow(c.gameObject); return; }
        if (c.gameObject.activeInHierarchy) Disable(c);
        DestroyComponent(c);
        c.gameObject.components.Remove(c);
      } else {
        obj.destroyed = true;
      }
    }
    static void DestroyComponent(Component c) {
      if (c is MonoBehaviour mb) {
        StopCoroutines(mb, x => true);
        invokes.RemoveAll(i => i.owner == mb);
        if (mb.awoken) Call(mb, "OnDestroy", null, false);
      }
      pendingStart.Remove(c);
      c.destroyed = true;
    }

    // ---- instantiate ----
    internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace) {
      if (original is ScriptableObject || !(original is GameObject || original is Component)) {
        Object so = original.CloneFields();
        so.name = original.name + "(Clone)";
        return so;
      }
      GameObject source = original as GameObject ?? ((Component)original).gameObject;
      Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      GameObject copy = CopyTree(source, map);
      copy.name = source.name + "(Clone)";
      foreach (Object o in map.Values.ToArray()) if (o is Component c) Remap(c, map);
      foreach (Object o in map.Values.ToArray()) if (o is Component c) c.EngineCloned();
      if (parent != null) copy.transform.SetParent(parent, false);
      if (worldSpace) {
        copy.transform.position = position.Value;
        copy.transform.rotation = rotation.Value;
      }
      foreach (Object o in map.Values) if (o is GameObject g) objects.Add(g);
      if (copy.activeInHierarchy) Activate(copy);
      return map[original];
    }
    static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
      GameObject go = (GameObject)source.CloneFields();
      go.keepOnLoad = false;
      go.components = new List<Component>();
      map[source] = go;
      foreach (Component c in source.components) {
        Component cc = (Component)c.CloneFields();
        cc.gameObject = go;
        cc.awoken = cc.started = cc.enabledCalled = false;
        go.components.Add(cc);
        map[c] = cc;
        if (c is Transform t) {
          Transform ct = (Transform)cc;
          go.transform = ct;
          ct.children = new List<Transform>();
          typeof(Transform).GetField("parentT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ct, null);
          foreach (Transform child in t.children) {
            GameObject cg = CopyTree(child.gameObject, map);
            ct.children.Add(cg.transform);
            typeof(Transform).GetField("parentT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cg.transform, ct);
          }
        }
      }
      return go;
    }
    static void Remap(Component c, Dictionary<Object, Object> map) {
      for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Transform) && type != null; type = type.BaseType)
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          f.SetValue(c, CopyValue(f.GetValue(c), map, 0));
    }
    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    // What a copy holds of a field: references into the copied hierarchy point into the copy; lists, arrays,
    // events and [Serializable] classes are copied, as the engine's serialization does.
    static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
      if (v == null || depth > 10) return v;
      if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
      if (v is Events.UnityEventBase ev) return ev.EngineCopy();
      Type t = v.GetType();
      if (v is Array arr) {
        Array na = (Array)arr.Clone();
        for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map, depth + 1), i);
        return na;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        IList nl = (IList)Activator.CreateInstance(t);
        foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
        return nl;
      }
      if (t.IsClass && t.IsSerializable && !(v is string) && !(v is Delegate)) {
        object copy = memberwiseClone.Invoke(v, null);
        for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
          foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            f.SetValue(copy, CopyValue(f.GetValue(copy), map, depth + 1));
        return copy;
      }
      return v;
    }

    // ---- messages ----
    internal static MethodInfo FindMethod(Type type, string name, bool withArg) {
      string key = type.FullName + "." + name + withArg;
      if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
      MethodInfo found = null;
      for (Type t = type; t != null && found == null; t = t.BaseType) {
        MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
        found = ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
      }
      methodCache[key] = found;
      return found;
    }
    /// Calls a script's message method by name, with or without its parameter; a returned IEnumerator runs as a coroutine.
    internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg) {
      MethodInfo m = FindMethod(mb.GetType(), name, withArg);
      if (m == null) return false;
      object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultArg(m) };
      Guard(mb, () => {
        object r = m.Invoke(mb, args);
        // Any message that returns an IEnumerator runs as a coroutine here. Unity allows this only
        // for some messages, such as Start, and not for Awake, Update, LateUpdate, FixedUpdate or
        // OnGUI.
        if (r is IEnumerator e) StartCoroutine(mb, e, name);
      });
      return true;
    }
    static object DefaultArg(MethodInfo m) {
      Type t = m.GetParameters()[0].ParameterType;
      return t.IsValueType ? Activator.CreateInstance(t) : null;
    }
    static void Guard(Object context, Action a) {
      try { a(); }
      catch (Exception ex) {
        Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
        Exceptions.Add(inner);
        Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (in " + context + ")\n" + inner.StackTrace);
      }
    }
    /// Sends a message to every script of every live object (OnApplicationPause and the like).
    public static void Broadcast(string name, object arg) {
      foreach (MonoBehaviour mb in Active<MonoBehaviour>()) Call(mb, name, arg, arg != null);
    }

    // ---- coroutines ----
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
      Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
      if (!owner.gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
        c.done = true;
        return c;
      }
      coroutines.Add(c);
      Advance(c);
      return c;
    }
    static void Advance(Coroutine c) {
      bool more = false;
      Guard(c.owner, () => { more = c.routine.MoveNext(); });
      if (!more || c.done) { Finish(c); return; }
      object y = c.routine.Current;
      if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null);
      c.waitingFor = y;
      if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
    }
    static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
    static void RunCoroutines(Func<Coroutine, bool> ready) {
      foreach (Coroutine c in coroutines.ToArray())
        if (!c.done && ready(c) && c.owner && c.owner.gameObject.activeInHierarchy) Advance(c);
    }
    internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
      foreach (Coroutine c in coroutines.ToArray()) if (c.owner == owner && which(c)) Finish(c);
    }

    // ---- invokes ----
    internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) {
      invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
    }
    internal static void CancelInvoke(MonoBehaviour owner, string method) {
      invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
    }
    static void RunInvokes() {
      foreach (Invocation i in invokes.ToArray()) {
        if (!invokes.Contains(i) || Time.time < i.at) continue;
        if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
        if (i.owner && i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method, null, false);
      }
    }
  }

  public static class Time {
    public static float deltaTime { get { return Host.inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
    public static float unscaledDeltaTime { get { return frameDelta; } }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1f;
    public static float time { get; private set; }
    /// <summary>
    /// Advances by the simulated frame time, not by the wall clock as in Unity, so it depends only
    /// on how many frames were stepped.
    /// </summary>
    public static float realtimeSinceStartup { get; private set; }
    public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    internal static float levelLoadTime;
    static float frameDelta;
    internal static void BeginFrame(float dt) {
      frameDelta = dt;
      time += dt * timeScale;
      realtimeSinceStartup += dt;
    }
    internal static void Reset() {
      time = realtimeSinceStartup = levelLoadTime = 0f; timeScale = 1f; frameDelta = 0f;
    }
  }

  public static class Application {
    public static int loadedLevel { get; internal set; }
    public static string loadedLevelName { get; internal set; } = "";
    /// <summary>
    /// Always false in this stub, whereas Unity returns true when running inside the editor.
    /// </summary>
    public static bool isEditor { get { return false; } }
    /// <summary>
    /// Set by the host in this stub, while in Unity this value is read-only and reports the device
    /// the player runs on.
    /// </summary>
    public static bool isMobilePlatform { get; set; }
    public static void LoadLevel(string name) { Host.RequestLoad(name); }
    public static void LoadLevel(int index) { Host.RequestLoad(Host.SceneName(index)); }
    public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name); }
    public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLoad(Host.SceneName(index)); }
    /// <summary>
    /// Only records the request and logs it, while Unity closes the player.
    /// </summary>
    public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
  }

  /// <summary>
  /// Holds only these keys, and their numbers are the enum order, not Unity's values (Unity has
  /// Escape = 27 and Space = 32). Only the names must match, because input is looked up by name.
  /// </summary>
  public enum KeyCode {
    Escape, Space,
    E, F, O, Q, R,
    LeftShift
  }

  public static class Input {
    static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
    static Dictionary<string, float> axes = new Dictionary<string, float>();

    /// The host holds or releases a key (by KeyCode name) or a button (by its input name, e.g. "Fire1").
    public static void Hold(string keyOrButton, bool pressed) {
      if (pressed && held.Add(keyOrButton)) down.Add(keyOrButton);
      if (!pressed) held.Remove(keyOrButton);
    }
    public static void SetAxis(string axis, float value) { axes[axis] = value; }
    internal static void EndFrame() { down.Clear(); }
    internal static void Reset() { held.Clear(); down.Clear(); axes.Clear(); }

    public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
    public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
    public static bool GetButton(string name) { return held.Contains(name); }
    /// <summary>
    /// Returns exactly the value the host set, while Unity smooths keyboard axes with their
    /// sensitivity and gravity settings.
    /// </summary>
    public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
  }

  public static class PlayerPrefs {
    static Dictionary<string, object> prefs = new Dictionary<string, object>();
    public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
    public static float GetFloat(string key, float defaultValue = 0f) { object v; return prefs.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
    public static void SetInt(string key, int value) { prefs[key] = value; }
    public static void SetFloat(string key, float value) { prefs[key] = value; }
    public static void DeleteAll() { prefs.Clear(); }
  }

  public static class Resources {
    public static T[] LoadAll<T>(string path) where T : Object { return Host.Resources(path).OfType<T>().ToArray(); }
  }

  public static class Debug {
    public static bool developerConsoleVisible { get; set; }
    public static void Log(object message) { Write(message); }
    /// <summary>
    /// The context argument is ignored here. In Unity it selects the object in the editor when the
    /// log line is clicked.
    /// </summary>
    public static void Log(object message, Object context) { Write(message); }
    public static void LogWarning(object message) { Write("Warning: " + message); }
    public static void LogError(object message) { Write("Error: " + message); }
    /// Lines the editor would draw in the scene view: kept for the host to read.
    public static readonly List<KeyValuePair<Vector3, Vector3>> Lines = new List<KeyValuePair<Vector3, Vector3>>();
    /// <summary>
    /// Colour, duration and depth test are ignored here. Lines stay in Lines until Host.Reset,
    /// while Unity draws them for the given duration.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { DrawLine(start, start + dir); }
    public static void DrawLine(Vector3 start, Vector3 end) { Lines.Add(new KeyValuePair<Vector3, Vector3>(start, end)); }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { DrawLine(start, end); }
    static void Write(object message) {
      string s = message == null ? "Null" : message.ToString();
      Host.Log.Add(s);
      if (Host.PrintLog) Console.WriteLine(s);
    }
  }

  public static class Screen {
    /// <summary>
    /// Host-set with a default of 1280 by 720 in this stub, whereas Unity's values are read-only
    /// and report the real display or window.
    /// </summary>
    public static int width { get; set; } = 1280;
    public static int height { get; set; } = 720;
    public static int sleepTimeout { get; set; }
  }

  /// <summary>
  /// Records the current simulated time instead of vibrating the device.
  /// </summary>
  public static class Handheld { public static void Vibrate() { Host.Vibrations.Add(Time.time); } }

  public static class QualitySettings {
    public static int level;
    public static int GetQualityLevel() { return level; }
  }
}
