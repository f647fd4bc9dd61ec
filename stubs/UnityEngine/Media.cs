// Stand-in for the game engine (UnityEngine): animation (legacy Animation with named clips, Animator with a
// state machine the host describes), audio, rendering (renderers, materials, shaders, textures, sprites, lights,
// particles, line renderers), cameras with a plain perspective, and the immediate-mode GUI button.
// Nothing is drawn or heard: which clips play and what the renderers hold are state to read.
// Host-facing (not engine API): AnimationClip.Create, AudioClip.Create(name, seconds), AudioSource.Played,
// RuntimeAnimatorController (AddState, AddTransition), Animator.AddState/AddTransition, AnimatorCondition,
// GUI.Click, GUI.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  // ---------------------------------------------------------------- legacy animation

  public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
  public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

  public class AnimationClip : Object {
    public float length { get; internal set; }
    public WrapMode wrapMode { get; set; }

    /// Host: a clip is an asset with a name and a length in seconds (Loop for clips that repeat).
    internal static AnimationClip Create(string name, float length, WrapMode wrapMode = WrapMode.Default) {
      return new AnimationClip { name = name, length = length, wrapMode = wrapMode };
    }
  }

  /// One clip's playback on an Animation. enabled is true while it plays.
  public sealed class AnimationState {
    public string name { get; set; }
    public AnimationClip clip { get; internal set; }
    public float time { get; set; }
    public float speed { get; set; } = 1f;
    public float weight { get; set; }
    public bool enabled { get; set; }
    public WrapMode wrapMode { get; set; }
    public float length { get { return clip != null ? clip.length : 0f; } }
    public float normalizedTime {
      get { return length > 0f ? time / length : (enabled ? 0f : 1f); }
    }
    internal string source;   // for a queued clone: the name of the state it copies
    internal bool waiting;    // a queued clone not yet started
    internal float fadeTarget = 1f, fadeRate;
    internal float queuedFade;  // for a queued clone: < 0 starts at full weight, else fades in over this long

    internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
  }

  public class Animation : Behaviour, IEnumerable, IEngineTick {
    List<AnimationState> states = new List<AnimationState>();
    List<AnimationState> clones = new List<AnimationState>();   // queued clones, in queue order

    public WrapMode wrapMode { get; set; }
    public bool isPlaying { get { return All().Any(s => s.enabled); } }
    public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

    public void AddClip(AnimationClip clip, string newName) {
      states.RemoveAll(s => s.name == newName);
      states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
    }
    public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
    public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

    IEnumerable<AnimationState> All() { return states.Concat(clones); }
    AnimationState Find(string name) {
      AnimationState s = this[name];
      if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
      return s;
    }
    static void Begin(AnimationState s, float weight) {
      if (!s.enabled) { s.time = 0f; s.enabled = true; }
      s.waiting = false;
      s.weight = weight;
      s.fadeRate = 0f;
    }
    void Halt(AnimationState s) {
      s.enabled = false; s.waiting = false; s.time = 0f; s.fadeRate = 0f;
      clones.Remove(s);
    }
    void StopOthers(AnimationState keep) {
      foreach (AnimationState s in All().ToArray()) if (s != keep && s.enabled) Halt(s);
    }
    void FadeTo(AnimationState s, float target, float fadeLength) {
      if (fadeLength <= 0f) {
        s.weight = target; s.fadeRate = 0f;
        if (target <= 0f) Halt(s);
      } else {
        s.fadeTarget = target; s.fadeRate = 1f / fadeLength;
      }
    }

    /// Stops the others; an animation already playing goes on without rewinding.
    public bool Play(string animation) {
      AnimationState s = Find(animation);
      if (s == null) return false;
      StopOthers(s);
      Begin(s, 1f);
      return true;
    }

    /// Fades the named animation in and the others out over fadeLength seconds.
    public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
    public void CrossFade(string animation, float fadeLength) {
      AnimationState s = Find(animation);
      if (s == null) return;
      foreach (AnimationState o in All().ToArray()) if (o != s && o.enabled) FadeTo(o, 0f, fadeLength);
      if (!s.enabled) Begin(s, 0f);
      FadeTo(s, 1f, fadeLength);
    }

    /// A copy of the named state that starts when everything else has finished (CompleteOthers) or now (PlayNow).
    public AnimationState PlayQueued(string animation) { return Queue(animation, QueueMode.CompleteOthers, -1f); }
    public AnimationState PlayQueued(string animation, QueueMode queue) { return Queue(animation, queue, -1f); }
    public AnimationState CrossFadeQueued(string animation) { return Queue(animation, QueueMode.CompleteOthers, 0.3f); }

    AnimationState Queue(string animation, QueueMode queue, float fadeLength) {
      AnimationState s = Find(animation);
      if (s == null) return null;
      AnimationState c = s.Copy();
      c.name = s.name + " - Queued Clone";
      c.source = s.name;
      c.enabled = false; c.time = 0f; c.weight = 0f; c.fadeRate = 0f;
      c.queuedFade = fadeLength;
      c.waiting = true;
      clones.Add(c);
      if (queue == QueueMode.PlayNow) { StopOthers(c); StartClone(c); } else StartQueued();
      return c;
    }
    void StartClone(AnimationState c) {
      float fade = c.queuedFade;
      Begin(c, fade < 0f ? 1f : 0f);
      if (fade >= 0f) FadeTo(c, 1f, fade);
    }
    void StartQueued() {
      if (All().Any(s => s.enabled)) return;
      AnimationState next = clones.FirstOrDefault(c => c.waiting);
      if (next != null) StartClone(next);
    }

    public void Stop() {
      foreach (AnimationState s in All().ToArray()) Halt(s);
      clones.Clear();
    }
    public void Stop(string name) { AnimationState s = this[name]; if (s != null) Halt(s); }

    /// True for the named state, or a queued clone of it, while it plays.
    public bool IsPlaying(string name) { return All().Any(s => s.enabled && (s.name == name || s.source == name)); }

    void IEngineTick.EngineTick(float dt) {
      foreach (AnimationState s in All().ToArray()) {
        if (!s.enabled) continue;
        s.time += dt * s.speed;
        if (s.fadeRate > 0f) {
          s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeRate * dt);
          if (s.weight == s.fadeTarget) {
            s.fadeRate = 0f;
            if (s.fadeTarget <= 0f) { Halt(s); continue; }
          }
        }
        WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
        if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
        bool atEnd = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
        if (!atEnd) continue;
        if (mode == WrapMode.ClampForever) { s.time = s.speed >= 0f ? s.length : 0f; continue; }
        // A clip that plays once stops at its end; its time stays there (normalizedTime 1) until it plays again.
        s.time = s.speed >= 0f ? s.length : 0f;
        s.enabled = false; s.fadeRate = 0f;
        clones.Remove(s);
      }
      StartQueued();
    }

    internal override void EngineCloned() {
      states = states.Select(s => s.Copy()).ToList();
      clones = new List<AnimationState>();
      foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; s.fadeRate = 0f; }
    }
  }

  // ---------------------------------------------------------------- Animator

  public class StateMachineBehaviour : ScriptableObject {
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
  }

  public struct AnimatorStateInfo {
    readonly string stateName, layerName;
    readonly float time, stateLength;
    internal AnimatorStateInfo(string stateName, string layerName, float time, float length) {
      this.stateName = stateName; this.layerName = layerName; this.time = time; stateLength = length;
    }
    /// The state's time over its length; it keeps growing past 1 while the state stays current.
    public float normalizedTime { get { return stateLength > 0f ? time / stateLength : 0f; } }
    /// Matches the state's name alone or with its layer ("Base Layer.Idle").
    public bool IsName(string name) { return stateName != null && (name == stateName || name == layerName + "." + stateName); }
  }

  internal enum AnimatorConditionMode { If, IfNot, Greater, Less }

  /// Host: one condition of a transition on a parameter (a trigger counts as a bool and is consumed).
  internal struct AnimatorCondition {
    public string parameter;
    public AnimatorConditionMode mode;
    public float threshold;
    public AnimatorCondition(string parameter, AnimatorConditionMode mode, float threshold = 0f) {
      this.parameter = parameter; this.mode = mode; this.threshold = threshold;
    }
  }

  /// The state machine asset: states per layer (the first on a layer is its default), the behaviours of each,
  /// and transitions. The host builds it; Animators share it.
  public class RuntimeAnimatorController : Object {
    internal sealed class State {
      public int layer; public string name; public float length; public StateMachineBehaviour[] behaviours;
    }
    internal sealed class Transition {
      public int layer; public string from, to; public float exitTime; public AnimatorCondition[] conditions;
    }
    internal readonly List<State> states = new List<State>();
    internal readonly List<Transition> transitions = new List<Transition>();

    internal RuntimeAnimatorController(string name) { this.name = name; }
    internal int layerCount { get { return states.Count == 0 ? 0 : states.Max(s => s.layer) + 1; } }
    internal State Get(int layer, string name) { return states.FirstOrDefault(s => s.layer == layer && s.name == name); }
    internal State Default(int layer) { return states.FirstOrDefault(s => s.layer == layer); }

    internal RuntimeAnimatorController AddState(int layer, string name, float length, params StateMachineBehaviour[] behaviours) {
      states.Add(new State { layer = layer, name = name, length = length, behaviours = behaviours });
      return this;
    }
    /// from null means Any State. exitTime >= 0 also waits for the current state's normalizedTime to reach it.
    internal RuntimeAnimatorController AddTransition(string from, string to, params AnimatorCondition[] conditions) {
      return AddTransition(0, from, to, -1f, conditions);
    }
    internal RuntimeAnimatorController AddTransition(int layer, string from, string to, float exitTime, params AnimatorCondition[] conditions) {
      transitions.Add(new Transition { layer = layer, from = from, to = to, exitTime = exitTime, conditions = conditions });
      return this;
    }
  }

  public class Animator : Behaviour, IEngineTick {
    sealed class Layer {
      public RuntimeAnimatorController.State state; public float time;
      public string pending; public float pendingTime;
    }
    RuntimeAnimatorController controller;
    Dictionary<int, bool> bools = new Dictionary<int, bool>();
    Dictionary<int, float> floats = new Dictionary<int, float>();
    HashSet<int> triggers = new HashSet<int>();
    Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
    Layer[] layers;

    public RuntimeAnimatorController runtimeAnimatorController {
      get { return controller; }
      set { controller = value; layers = null; behaviours.Clear(); }
    }
    public bool applyRootMotion { get; set; }
    /// No clip carries root motion here, so the animation moves nothing.
    public Vector3 deltaPosition { get { return Vector3.zero; } }
    public Quaternion deltaRotation { get { return Quaternion.identity; } }

    /// Host: adds a state to this animator's own controller (made on first use).
    internal Animator AddState(string name, float length, params StateMachineBehaviour[] stateBehaviours) {
      return AddState(0, name, length, stateBehaviours);
    }
    internal Animator AddState(int layer, string name, float length, params StateMachineBehaviour[] stateBehaviours) {
      if (controller == null) runtimeAnimatorController = new RuntimeAnimatorController(name + " Controller");
      controller.AddState(layer, name, length, stateBehaviours);
      return this;
    }
    internal Animator AddTransition(string from, string to, params AnimatorCondition[] conditions) {
      controller.AddTransition(from, to, conditions);
      return this;
    }

    public static int StringToHash(string name) {
      uint crc = 0xFFFFFFFFu;
      foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) {
        crc ^= b;
        for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
      }
      return unchecked((int)~crc);
    }

    public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
    public void SetBool(int id, bool value) { bools[id] = value; }
    public bool GetBool(string name) { bool v; return bools.TryGetValue(StringToHash(name), out v) && v; }
    public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
    public void SetFloat(int id, float value) { floats[id] = value; }
    /// A trigger stays set until a transition uses it.
    public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
    public void SetTrigger(int id) { triggers.Add(id); }

    /// There is no recorder playback here, so there is nothing to stop.
    public void StopPlayback() { }

    /// Enters the state at the animator's next update (normalizedTime given: from there; else from the start,
    /// unless it is already the current state). layer -1: the first layer that has the state.
    public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
    public void Play(string stateName, int layer, float normalizedTime) {
      if (controller == null) { Debug.LogWarning("Animator is not playing an AnimatorController"); return; }
      if (layer < 0) layer = Enumerable.Range(0, controller.layerCount).FirstOrDefault(l => controller.Get(l, stateName) != null);
      if (controller.Get(layer, stateName) == null) { Debug.LogWarning("Animator.Play: state could not be found: " + stateName); return; }
      Init();
      layers[layer].pending = stateName;
      layers[layer].pendingTime = normalizedTime;
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
      if (layers == null || layerIndex < 0 || layerIndex >= layers.Length || layers[layerIndex].state == null)
        return new AnimatorStateInfo();
      Layer l = layers[layerIndex];
      return new AnimatorStateInfo(l.state.name, LayerName(layerIndex), l.time, l.state.length);
    }
    static string LayerName(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

    void Init() {
      if (layers != null) return;
      layers = new Layer[controller.layerCount];
      for (int i = 0; i < layers.Length; i++) {
        RuntimeAnimatorController.State d = controller.Default(i);
        layers[i] = new Layer { pending = d != null ? d.name : null, pendingTime = float.NegativeInfinity };
      }
    }

    void Enter(int index, RuntimeAnimatorController.State state, float normalizedTime) {
      Layer l = layers[index];
      bool same = l.state == state;
      l.state = state;
      if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime * state.length;
      else if (!same) l.time = 0f;
      else return;
      StateMachineBehaviour[] list;
      if (!behaviours.TryGetValue(state, out list)) {
        // Each animator gets its own copies of the asset's behaviours, as the engine makes them.
        list = (state.behaviours ?? new StateMachineBehaviour[0]).Where(b => b != null).Select(b => Instantiate(b)).ToArray();
        behaviours[state] = list;
      }
      AnimatorStateInfo info = GetCurrentAnimatorStateInfo(index);
      foreach (StateMachineBehaviour b in list) b.OnStateEnter(this, info, index);
    }

    bool Holds(AnimatorCondition c) {
      int id = StringToHash(c.parameter);
      bool b; float f;
      bool on = triggers.Contains(id) || (bools.TryGetValue(id, out b) && b);
      float value = floats.TryGetValue(id, out f) ? f : 0f;
      switch (c.mode) {
        case AnimatorConditionMode.If: return on;
        case AnimatorConditionMode.IfNot: return !on;
        case AnimatorConditionMode.Greater: return value > c.threshold;
        default: return value < c.threshold;
      }
    }

    void IEngineTick.EngineTick(float dt) {
      if (controller == null) return;
      Init();
      for (int i = 0; i < layers.Length; i++) {
        Layer l = layers[i];
        if (l.pending != null) {
          string name = l.pending; l.pending = null;
          Enter(i, controller.Get(i, name), l.pendingTime);
          continue;
        }
        if (l.state == null) continue;
        l.time += dt;
        float normalized = l.state.length > 0f ? l.time / l.state.length : 1f;
        foreach (RuntimeAnimatorController.Transition t in controller.transitions) {
          if (t.layer != i || (t.from == null ? t.to == l.state.name : t.from != l.state.name)) continue;
          if (t.exitTime >= 0f && normalized < t.exitTime) continue;
          if (!t.conditions.All(Holds)) continue;
          foreach (AnimatorCondition c in t.conditions) triggers.Remove(StringToHash(c.parameter));
          Enter(i, controller.Get(i, t.to), 0f);
          break;
        }
      }
      if (dt > 0f) gameObject.SendMessage("OnAnimatorMove", null, SendMessageOptions.DontRequireReceiver);
    }

    internal override void EngineCloned() {
      bools = new Dictionary<int, bool>(); floats = new Dictionary<int, float>(); triggers = new HashSet<int>();
      behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
      layers = null;
    }
  }

  // ---------------------------------------------------------------- audio

  public sealed class AudioClip : Object {
    AudioClip() { }
    public int samples { get; private set; }
    public int frequency { get; private set; }
    public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
      return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
    /// Host: a silent clip of the given length.
    internal static AudioClip Create(string name, float seconds) {
      return Create(name, (int)Math.Round(seconds * 44100.0), 1, 44100, false);
    }
  }

  public class AudioSource : Behaviour, IEngineTick {
    /// Host: every clip a source started, in order (cleared by the host).
    internal static readonly List<AudioClip> Played = new List<AudioClip>();

    float vol = 1f;
    bool playing, ticked;

    public AudioClip clip { get; set; }
    public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public bool playOnAwake { get; set; } = true;
    public float spatialBlend { get; set; }
    public float minDistance { get; set; } = 1f;
    public float maxDistance { get; set; } = 500f;
    public float time { get; set; }
    /// A disabled or inactive source is silent.
    public bool isPlaying { get { return playing && isActiveAndEnabled; } }

    public void Play() {
      if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
      if (clip == null) return;
      time = 0f;
      playing = true;
      Played.Add(clip);
    }
    public void Stop() { playing = false; time = 0f; }

    void IEngineTick.EngineTick(float dt) {
      if (!ticked) {
        ticked = true;
        if (playOnAwake && !playing && clip != null) Play();
      }
      if (!playing) return;
      if (clip == null) { Stop(); return; }
      // Sound plays in real time: the frame's unscaled time, faster or slower with pitch.
      time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
      if (time < clip.length) return;
      if (loop && clip.length > 0f) time %= clip.length; else Stop();
    }

    internal override void EngineCloned() { playing = false; ticked = false; time = 0f; }
  }

  // ---------------------------------------------------------------- rendering

  public class Shader : Object {
    static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
    Shader() { }
    /// No shader files exist here: a name stands for its shader, the same object each time.
    public static Shader Find(string name) {
      Shader s;
      if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
      return s;
    }
  }

  public class Material : Object {
    Dictionary<string, float> floats = new Dictionary<string, float>();
    public Shader shader { get; set; }
    public Color color { get; set; } = Color.white;
    public Vector2 mainTextureOffset { get; set; }

    public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
    public Material(Material source) {
      name = source.name; shader = source.shader; color = source.color;
      mainTextureOffset = source.mainTextureOffset;
      floats = new Dictionary<string, float>(source.floats);
    }

    public void SetFloat(string name, float value) { floats[name] = value; }
    public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
  }

  public class Texture : Object { }

  public class Texture2D : Texture {
    public Texture2D(int width, int height) { }
  }

  public sealed class Sprite : Object {
    Sprite() { }
    public Rect rect { get; private set; }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
      return new Sprite { rect = rect, name = texture != null ? texture.name : "" };
    }
  }

  public class Renderer : Component {
    Material[] shared = new Material[0];
    bool instanced;

    public bool enabled { get; set; } = true;
    public Material sharedMaterial {
      get { return shared.Length > 0 ? shared[0] : null; }
      set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
    }
    /// The renderer's own copy of its first material, made on first use, as the engine does.
    public Material material {
      get { Own(); return shared.Length > 0 ? shared[0] : null; }
    }
    public Material[] materials {
      get { Own(); return (Material[])shared.Clone(); }
    }
    void Own() {
      if (instanced) return;
      instanced = true;
      shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
    }

    /// Seen by a camera: enabled, active, and its position inside an active camera's view.
    public bool isVisible {
      get { return enabled && gameObject.activeInHierarchy && Camera.All().Any(c => c.Sees(transform.position)); }
    }

    internal override void EngineCloned() { instanced = false; }
  }

  public class MeshRenderer : Renderer { }
  public class SkinnedMeshRenderer : Renderer { }

  public class LineRenderer : Renderer {
    Vector3[] points = new Vector3[2];

    public void SetWidth(float start, float end) { }
    public void SetPosition(int index, Vector3 position) {
      if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
      points[index] = position;
    }
    public Vector3 GetPosition(int index) { return points[index]; }
  }

  public sealed class Light : Behaviour { }

  public enum ParticleSystemSimulationSpace { Local = 0 }

  public sealed class ParticleSystem : Component {
    /// Seconds one cycle of the effect lasts; set by the host for an effect asset.
    public float duration { get; internal set; } = 5f;
    public ParticleSystemSimulationSpace simulationSpace { get; set; }
  }

  // ---------------------------------------------------------------- camera

  public class Camera : Behaviour {
    public float fieldOfView { get; set; } = 60f;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000f;

    internal static IEnumerable<Camera> All() {
      return Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled);
    }
    /// The first enabled camera tagged MainCamera.
    public static Camera main { get { return All().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

    float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
    float halfHeight { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

    /// Pixels from the bottom left; z is the distance in front of the camera.
    public Vector3 WorldToScreenPoint(Vector3 position) {
      Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      float x = p.x / (p.z * halfHeight * aspect), y = p.y / (p.z * halfHeight);
      return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
    }

    /// The ray from the near plane through a pixel (from the bottom left).
    public Ray ScreenPointToRay(Vector3 position) {
      float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
      Vector3 dir = transform.rotation * new Vector3(x * halfHeight * aspect, y * halfHeight, 1f);
      return new Ray(transform.position + dir * nearClipPlane, dir);
    }

    internal bool Sees(Vector3 position) {
      Vector3 s = WorldToScreenPoint(position);
      return s.z >= nearClipPlane && s.z <= farClipPlane && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
    }
  }

  // ---------------------------------------------------------------- immediate-mode GUI

  public class GUIStyle { }

  public static class GUI {
    static readonly List<Vector2> clicks = new List<Vector2>();

    /// Host: clicks at a point in GUI space (pixels from the top left) during the next frame's OnGUI.
    internal static void Click(Vector2 guiPoint) { clicks.Add(guiPoint); }
    internal static void Click(float x, float y) { Click(new Vector2(x, y)); }
    internal static void EndFrame() {
      clicks.Clear();
    }
    internal static void Reset() { clicks.Clear(); }

    /// True when a host click of this frame falls inside the rect; the first button hit takes the click.
    public static bool Button(Rect position, Texture image, GUIStyle style) {
      int hit = clicks.FindIndex(p => position.Contains(p));
      if (hit >= 0) clicks.RemoveAt(hit);
      return hit >= 0;
    }
  }
}
