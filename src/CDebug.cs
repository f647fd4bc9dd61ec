using UnityEngine;

/// <summary>
/// Debug output used by the game code, forwarded to the engine's Debug.
/// </summary>
public static class CDebug {
  public static void Log(object msg, Object context = null) {
    Debug.Log(msg, context);
  }

  public static void DrawRay(Vector3 origin, Vector3 dir, Color color, float duration, bool depthTest) {
    Debug.DrawRay(origin, dir, color, duration, depthTest);
  }
}
