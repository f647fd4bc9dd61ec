using UnityEngine;

/// <summary>
/// Reads and writes saved values through the engine's PlayerPrefs.
/// </summary>
public static class PlayerPrefsHelper {
  public static int GetInt(string key, int defaultValue) {
    return PlayerPrefs.GetInt(key, defaultValue);
  }

  public static void SetInt(string key, int value) {
    PlayerPrefs.SetInt(key, value);
  }

  public static float GetFloat(string key, float defaultValue) {
    return PlayerPrefs.GetFloat(key, defaultValue);
  }

  public static void SetFloat(string key, float value) {
    PlayerPrefs.SetFloat(key, value);
  }
}
