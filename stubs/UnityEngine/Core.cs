// Stand-in for the game engine (UnityEngine): the object model. Objects, GameObjects, components, behaviours,
// transforms and the attributes the scripts carry. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Object {
    static int nextId;
    int id = ++nextId;
    string objectName = "";
    internal bool destroyed;
    internal bool isAsset;

    public virtual string name { get { return objectName; } set { objectName = value; } }
    public int GetInstanceID() { return id; }
    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
    public static implicit operator bool(Object o) { return !IsNull(o); }
    public static bool operator ==(Object a, Object b) {
      bool an = IsNull(a), bn = IsNull(b);
      if (an || bn) return an && bn;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
    public override int GetHashCode() { return id; }

    internal Object CloneFields() {
      Object copy = (Object)MemberwiseClone();
      copy.id = ++nextId;
      copy.isAsset = false;
      copy.destroyed = false;
      return copy;
    }

    public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original, null, null, null, false); }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Instantiate(original, position, rotation, null, true); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }
    public static void DontDestroyOnLoad(Object target) {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      if (go) go.transform.root.gameObject.keepOnLoad = true;
    }

    public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    public static Object[] FindObjectsOfType(Type type) {
      List<Object> found = new List<Object>();
      foreach (GameObject go in Host.Live()) {
        if (!go.activeInHierarchy) continue;
        if (type.IsInstanceOfType(go)) found.Add(go);
        foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
      }
      Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
      found.CopyTo(typed);
      return typed;
    }
  }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

  public class GameObject : Object {
    internal List<Component> components = new List<Component>();
    internal bool keepOnLoad;
    bool active = true;
    Transform t;

    public GameObject(string name) : this(name, new Type[0]) { }
    public GameObject(string name, params Type[] types) {
      this.name = name;
      t = new Transform();
      t.gameObject = this;
      components.Add(t);
      Host.Register(this);
      foreach (Type type in types) AddComponent(type);
    }

    public Transform transform { get { return t; } internal set { t = value; } }
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public bool activeSelf { get { return active; } }
    public bool activeInHierarchy {
      get { return active && !isAsset && !destroyed && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) {
      if (active == value) return;
      bool was = activeInHierarchy;
      active = value;
      bool now = activeInHierarchy;
      if (!was && now) Host.Activate(this);
      else if (was && !now) Host.Deactivate(this);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type) {
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
      Component c = (Component)Activator.CreateInstance(type);
      c.gameObject = this;
      if (c is Transform nt) {
        nt.CopyFrom(t);
        components[components.IndexOf(t)] = nt;
        t = nt;
      } else {
        components.Add(c);
      }
      if (activeInHierarchy) Host.Wake(c);
      return c;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
    public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
    public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
    public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
    public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
      List<Component> found = new List<Component>();
      Collect(type, includeInactive, found);
      return found.ToArray();
    }
    void Collect(Type type, bool includeInactive, List<Component> found) {
      if (!includeInactive && !activeInHierarchy) return;
      found.AddRange(GetComponents(type));
      foreach (Transform child in t.children.ToArray()) child.gameObject.Collect(type, includeInactive, found);
    }
    public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
    public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
    public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
    public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
    public Component[] GetComponentsInParent(Type type, bool includeInactive) {
      List<Component> found = new List<Component>();
      for (Transform p = t; p != null; p = p.parent)
        if (includeInactive || p.gameObject.activeInHierarchy) found.AddRange(p.gameObject.GetComponents(type));
      return found.ToArray();
    }

    /// <summary>
    /// Only this overload exists in this stub, while Unity also offers SendMessage with just a
    /// method name, with a name and a value, and with a name and options.
    /// </summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      bool received = false;
      foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
        if (!mb.destroyed) received |= Host.Call(mb, methodName, value, true);
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    public static GameObject Find(string name) {
      return Host.Live().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform.Path() == name.TrimStart('/')));
    }
    public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Host.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }
  }

  public class Component : Object {
    internal bool awoken, started, enabledCalled;
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public bool CompareTag(string tag) { return gameObject.tag == tag; }

    // Called on each component of an Instantiate copy once its fields are copied and remapped.
    internal virtual void EngineCloned() { }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
  }

  public class Behaviour : Component {
    bool on = true;
    public bool enabled {
      get { return on; }
      set {
        if (on == value) return;
        on = value;
        if (!awoken || !gameObject.activeInHierarchy) return;
        if (value) Host.Enable(this); else Host.Disable(this);
      }
    }
    public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
  }

  public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
    public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, c => c.routine == routine); }
    public void StopCoroutine(Coroutine routine) { Host.StopCoroutines(this, c => c == routine); }
    public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.methodName == methodName); }

    public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
    public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    public static ScriptableObject CreateInstance(Type type) {
      ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type);
      so.name = "";
      return so;
    }
  }

  public class Transform : Component, IEnumerable {
    Vector3 localPos = Vector3.zero;
    Quaternion localRot = Quaternion.identity;
    Vector3 scale = Vector3.one;
    Transform parentT;
    internal List<Transform> children = new List<Transform>();

    internal void CopyFrom(Transform other) {
      localPos = other.localPos; localRot = other.localRot; scale = other.scale;
      parentT = other.parentT;
      children = other.children;
      foreach (Transform c in children) c.parentT = this;
      if (parentT != null) parentT.children[parentT.children.IndexOf(other)] = this;
    }

    internal string Path() { return parentT == null ? name : parentT.Path() + "/" + name; }

    public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
    public Quaternion localRotation { get { return localRot; } set { localRot = Quaternion.Normalize(value); } }
    public Vector3 localScale { get { return scale; } set { scale = value; } }
    public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

    public Vector3 position {
      get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
      set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
      get { return parentT == null ? localRot : parentT.rotation * localRot; }
      set { localRot = Quaternion.Normalize(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value); }
    }
    /// <summary>
    /// Read-only in this stub, unlike Unity's Transform, whose eulerAngles can also be set to
    /// rotate the object to those world angles.
    /// </summary>
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
    /// <summary>
    /// Multiplies the scales axis by axis up the parent chain and ignores the parents' rotations.
    /// Unity derives lossyScale from the world matrix, so under a rotated parent with non-uniform
    /// scale the two results differ.
    /// </summary>
    public Vector3 lossyScale {
      get {
        Vector3 p = parentT == null ? Vector3.one : parentT.lossyScale;
        return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
      }
    }
    public Vector3 forward { get { return rotation * Vector3.forward; } }
    public Vector3 up { get { return rotation * Vector3.up; } }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 local = localPos + localRot * new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
      return parentT == null ? local : parentT.TransformPoint(local);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
      Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
      return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
    }
    static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }
    public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
      Vector3 d = worldPosition - position;
      if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
    }

    public Transform parent { get { return parentT; } set { SetParent(value, true); } }
    public void SetParent(Transform p) { SetParent(p, true); }
    public void SetParent(Transform p, bool worldPositionStays) {
      if (p == parentT) return;
      bool was = gameObject.activeInHierarchy;
      Vector3 pos = position; Quaternion rot = rotation; Vector3 ls = lossyScale;
      if (parentT != null) parentT.children.Remove(this);
      parentT = p;
      if (p != null) p.children.Add(this);
      if (worldPositionStays) {
        position = pos; rotation = rot;
        Vector3 ps = p == null ? Vector3.one : p.lossyScale;
        scale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
      }
      bool now = gameObject.activeInHierarchy;
      if (!was && now) Host.Activate(gameObject);
      else if (was && !now) Host.Deactivate(gameObject);
    }
    public Transform root { get { return parentT == null ? this : parentT.root; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }
    public Transform Find(string n) {
      Transform cur = this;
      foreach (string part in n.Split('/')) {
        cur = cur.children.FirstOrDefault(c => c.name == part);
        if (cur == null) return null;
      }
      return cur;
    }
    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RequireComponent : Attribute {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
  public class PropertyAttribute : Attribute { }
  /// <summary>
  /// These attributes drop their arguments here, while Unity's keep them in public fields (header,
  /// tooltip, height, min and max) for the Inspector to read.
  /// </summary>
  public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
  public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
  public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
  public class RangeAttribute : PropertyAttribute {
    public RangeAttribute(float min, float max) { }
  }
  public class SerializeField : Attribute { }
  public class ExecuteInEditMode : Attribute { }
}
