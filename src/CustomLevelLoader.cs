using UnityEngine;

/// <summary>
/// Loads scenes by name for the menu and the level list.
/// </summary>
public static class CustomLevelLoader {
  public static void LoadLevel(string name) {
    Application.LoadLevel(name);
  }
}
