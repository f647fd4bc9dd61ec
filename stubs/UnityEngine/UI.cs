// Stand-in for the game engine's UI system (UnityEngine UI): RectTransform and Canvas, the UI components
// (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the EventSystem (UnityEngine.EventSystems).
// Nothing is drawn: texts, images, colours, fades, values and rects are state the host reads.
// Host-facing (not engine API): Button.Press(), UnityEvent.AddPersistentListener, Graphic.fadeColor.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine {
  // A Transform with a rectangle. The engine keeps anchoredPosition when the parent's rect or this one's
  // anchors/pivot change; here localPosition is stored (by Transform) and anchoredPosition is read from it,
  // so every rect edit below re-applies the anchoredPosition of this transform and its descendants.
  public class RectTransform : Transform {
    Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
    Vector2 size = new Vector2(100f, 100f);

    public Vector2 anchorMin { get { return aMin; } set { Edit(() => aMin = value); } }
    public Vector2 anchorMax { get { return aMax; } set { Edit(() => aMax = value); } }
    public Vector2 pivot { get { return piv; } set { Edit(() => piv = value); } }
    public Vector2 sizeDelta { get { return size; } set { Edit(() => size = value); } }

    // Position of the pivot relative to the anchor reference point (the anchors, lerped by pivot when split).
    public Vector2 anchoredPosition {
      get { Vector2 r = AnchorReference(); Vector3 p = localPosition; return new Vector2(p.x - r.x, p.y - r.y); }
      set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
    }

    // The rectangle in local space: size from sizeDelta plus the parent's size times the anchor spread.
    public Rect rect {
      get {
        Rect p = ParentRect();
        float w = size.x + p.width * (aMax.x - aMin.x), h = size.y + p.height * (aMax.y - aMin.y);
        return new Rect(-piv.x * w, -piv.y * h, w, h);
      }
    }

    // Lower-left and upper-right corners relative to the anchors.
    public Vector2 offsetMin {
      get { Vector2 a = anchoredPosition; return new Vector2(a.x - size.x * piv.x, a.y - size.y * piv.y); }
      set {
        Vector2 o = offsetMin, d = new Vector2(value.x - o.x, value.y - o.y), a = anchoredPosition;
        Edit(() => size = new Vector2(size.x - d.x, size.y - d.y));
        anchoredPosition = new Vector2(a.x + d.x * (1f - piv.x), a.y + d.y * (1f - piv.y));
      }
    }
    public Vector2 offsetMax {
      get { Vector2 a = anchoredPosition; return new Vector2(a.x + size.x * (1f - piv.x), a.y + size.y * (1f - piv.y)); }
      set {
        Vector2 o = offsetMax, d = new Vector2(value.x - o.x, value.y - o.y), a = anchoredPosition;
        Edit(() => size = new Vector2(size.x + d.x, size.y + d.y));
        anchoredPosition = new Vector2(a.x + d.x * piv.x, a.y + d.y * piv.y);
      }
    }

    Rect ParentRect() {
      RectTransform p = parent as RectTransform;
      return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
    }

    Vector2 AnchorReference() {
      Rect p = ParentRect();
      return new Vector2(p.x + p.width * (aMin.x + (aMax.x - aMin.x) * piv.x),
                         p.y + p.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
    }

    // Applies a change to this rect while this transform and its RectTransform descendants keep their
    // anchoredPosition, as in the engine.
    void Edit(Action change) {
      var kept = new List<KeyValuePair<RectTransform, Vector2>>();
      Collect(this, kept);
      change();
      foreach (var k in kept) k.Key.anchoredPosition = k.Value;
    }

    static void Collect(RectTransform t, List<KeyValuePair<RectTransform, Vector2>> kept) {
      kept.Add(new KeyValuePair<RectTransform, Vector2>(t, t.anchoredPosition));
      for (int i = 0; i < t.childCount; i++)
        if (t.GetChild(i) is RectTransform c) Collect(c, kept);
    }
  }

  public class Canvas : Behaviour {
    // Runs the pending layout now: every active grid layout group places its children.
    public static void ForceUpdateCanvases() {
      foreach (GridLayoutGroup g in Object.FindObjectsOfType<GridLayoutGroup>())
        if (g.isActiveAndEnabled) g.Layout();
    }
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  // Listeners added with AddListener are runtime listeners: as in the engine, an Instantiate copy does not
  // keep them. Persistent listeners stand for the calls wired in the editor; the copy keeps those (the
  // same delegates: objects they capture are not remapped to the copy).
  public abstract class UnityEventBase {
    List<Delegate> persistent = new List<Delegate>();
    List<Delegate> runtime = new List<Delegate>();

    internal void Add(Delegate call, bool isPersistent) {
      if (call == null) throw new ArgumentNullException("call");
      (isPersistent ? persistent : runtime).Add(call);
    }

    // Persistent calls first, then runtime ones; a listener added or removed during Invoke takes effect next time.
    internal IEnumerable<Delegate> Calls() {
      var all = new List<Delegate>(persistent);
      all.AddRange(runtime);
      return all;
    }

    // The event an Instantiate copy gets.
    internal UnityEventBase EngineCopy() {
      var copy = (UnityEventBase)MemberwiseClone();
      copy.persistent = new List<Delegate>(persistent);
      copy.runtime = new List<Delegate>();
      return copy;
    }
  }

  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) { Add(call, false); }
    public void AddPersistentListener(UnityAction call) { Add(call, true); }
    public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
  }

  public abstract class UnityEvent<T0> : UnityEventBase {
    public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
  }
}

namespace UnityEngine.EventSystems {
  // The scene's input-to-UI dispatcher in the engine; here the host presses buttons itself.
  public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI {
  public abstract class Graphic : MonoBehaviour {
    static Material defaultMaterial;
    Material mat;
    // Cross-fade tint (the engine's canvas renderer colour), tweened over time; read lazily from the clock.
    Color fadeFrom = Color.white, fadeTo = Color.white;
    float fadeStart, fadeDuration;
    bool fadeUnscaled;

    public virtual Color color { get; set; } = Color.white;

    // The shared UI material when none is set, as in the engine.
    public static Material defaultGraphicMaterial {
      get { return defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
    }
    public virtual Material material { get { return mat != null ? mat : defaultGraphicMaterial; } set { mat = value; } }

    // Host-facing: the current cross-fade tint; the graphic shows as color times this.
    public Color fadeColor {
      get {
        if (fadeDuration <= 0f) return fadeTo;
        float now = fadeUnscaled ? Time.realtimeSinceStartup : Time.time;
        float t = Mathf.Clamp01((now - fadeStart) / fadeDuration);
        return new Color(fadeFrom.r + (fadeTo.r - fadeFrom.r) * t, fadeFrom.g + (fadeTo.g - fadeFrom.g) * t,
                         fadeFrom.b + (fadeTo.b - fadeFrom.b) * t, fadeFrom.a + (fadeTo.a - fadeFrom.a) * t);
      }
    }

    public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
      Color from = fadeColor;
      Color to = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, from.a);
      StartFade(from, to, duration, ignoreTimeScale);
    }

    public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
      Color from = fadeColor;
      StartFade(from, new Color(from.r, from.g, from.b, alpha), duration, ignoreTimeScale);
    }

    // An inactive graphic takes the target at once, as the engine's tween does not run on it.
    void StartFade(Color from, Color to, float duration, bool unscaled) {
      fadeFrom = from; fadeTo = to; fadeUnscaled = unscaled;
      fadeDuration = isActiveAndEnabled ? duration : 0f;
      fadeStart = unscaled ? Time.realtimeSinceStartup : Time.time;
    }
  }

  public class Text : Graphic {
    public virtual string text { get; set; } = "";
  }

  public class Image : Graphic {
    public Sprite sprite { get; set; }
  }

  public class Selectable : MonoBehaviour {
    Graphic target;
    public bool interactable { get; set; } = true;

    // The engine fills an unset target graphic from the object's own graphic.
    public Graphic targetGraphic {
      get { if (target == null) target = GetComponent<Graphic>(); return target; }
    }
    public Image image { get { return targetGraphic as Image; } }

    internal bool IsPressable() { return isActiveAndEnabled && interactable; }
  }

  public class Button : Selectable {
    public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();

    // Host-facing: a click. Like the engine, nothing happens unless the button is active and interactable.
    public bool Press() {
      if (!IsPressable()) return false;
      onClick.Invoke();
      return true;
    }

    internal override void EngineCloned() { onClick = (ButtonClickedEvent)onClick.EngineCopy(); }
  }

  public class Toggle : Selectable {
    public class ToggleEvent : UnityEvent<bool> { }
    public ToggleEvent onValueChanged = new ToggleEvent();
    bool on;

    public bool isOn {
      get { return on; }
      set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
    }

    internal override void EngineCloned() { onValueChanged = (ToggleEvent)onValueChanged.EngineCopy(); }
  }

  public class Slider : Selectable {
    public class SliderEvent : UnityEvent<float> { }
    public SliderEvent onValueChanged = new SliderEvent();
    float val;

    // Clamped to 0..1; listeners hear a change.
    public float value {
      get { return val; }
      set {
        float v = Mathf.Clamp01(value);
        if (v == val) return;
        val = v;
        onValueChanged.Invoke(v);
      }
    }

    internal override void EngineCloned() { onValueChanged = (SliderEvent)onValueChanged.EngineCopy(); }
  }

  public class Scrollbar : Selectable {
    public class ScrollEvent : UnityEvent<float> { }
    public ScrollEvent onValueChanged = new ScrollEvent();
    float val;

    // Clamped to 0..1; listeners hear a change.
    public float value {
      get { return val; }
      set {
        float v = Mathf.Clamp01(value);
        if (v == val) return;
        val = v;
        onValueChanged.Invoke(v);
      }
    }

    internal override void EngineCloned() { onValueChanged = (ScrollEvent)onValueChanged.EngineCopy(); }
  }

  // The scrolled view; the code only holds a reference to it.
  public class ScrollRect : MonoBehaviour { }

  // Places its active RectTransform children in cells of cellSize, left to right from the upper-left
  // corner, as many per row as fit the group's width (at least one). Runs each frame after Update and on
  // Canvas.ForceUpdateCanvases.
  public class GridLayoutGroup : MonoBehaviour, IEngineTick {
    public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

    void IEngineTick.EngineTick(float deltaTime) { Layout(); }

    internal void Layout() {
      RectTransform rt = transform as RectTransform;
      if (rt == null) return;
      var cells = new List<RectTransform>();
      for (int i = 0; i < rt.childCount; i++)
        if (rt.GetChild(i) is RectTransform c && c.gameObject.activeSelf) cells.Add(c);
      int perRow = cellSize.x > 0f ? Math.Max(1, (int)Math.Floor((rt.rect.width + 0.001f) / cellSize.x)) : 1;
      for (int i = 0; i < cells.Count; i++) {
        RectTransform c = cells[i];
        float left = (i % perRow) * cellSize.x, top = (i / perRow) * cellSize.y;
        c.anchorMin = new Vector2(0f, 1f);
        c.anchorMax = new Vector2(0f, 1f);
        c.sizeDelta = cellSize;
        c.anchoredPosition = new Vector2(left + cellSize.x * c.pivot.x, -(top + cellSize.y * (1f - c.pivot.y)));
      }
    }
  }

  // Holds the width-over-height ratio the rect should keep.
  public class AspectRatioFitter : MonoBehaviour {
    public float aspectRatio { get; set; } = 1f;
  }
}
