/*
 * Routes logs and debug lines through one component whose flags can silence them; Inst returns the
 * current Debugger or creates one.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Debugger : MonoBehaviour {
  private static Debugger debugger;
  public bool debugLog = true;
  public bool debugLine = true;
  public static Debugger Inst {
    get {
      if (debugger != null) {
        return debugger;
      }
      // A Debugger created here starts with both flags off, so logging through an auto-created
      // instance stays silent.
      GameObject go = new GameObject("Debugger", typeof(Debugger));
      debugger = go.GetComponent<Debugger>();
      debugger.debugLog = false;
      debugger.debugLine = false;
      return debugger;
    }
  }
  /// <summary>
  /// Any Debugger that wakes replaces the static one, so the most recently awakened instance is
  /// used.
  /// </summary>
  void Awake() {
    debugger = this;
  }
  public void Log(object msg) {
    if (debugLog) {
      Debug.Log(msg);
    }
  }
  public void Line(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true) {
    if (debugLine) {
      Debug.DrawLine(start, end, color, duration, depthTest);
    }
  }
  public void Line(Vector3 start, Vector3 end, float duration = 0, bool depthTest = true) {
    if (debugLine) {
      Color color = Color.white;
      Debug.DrawLine(start, end, color, duration, depthTest);
    }
  }
}
