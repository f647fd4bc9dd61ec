using UnityEngine;

/// <summary>
/// The in-game menu panel; GUIGame closes it when play resumes.
/// </summary>
public class NGameMenu : MonoBehaviour {
  public static NGameMenu Instance;

  void Awake() {
    Instance = this;
  }

  public void OnPlayBackButton_Click() {
    gameObject.SetActive(false);
  }
}
