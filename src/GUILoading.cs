/*
 * Shows the loading panel only in Normal; any other State hides this object, so GUICTRL's reset to
 * None hides it.
 */
using UnityEngine;

public class GUILoading : MonoBehaviour {

  public enum LoadingStates {
    None,
    Normal
  }

  private LoadingStates state;
  public GameObject root { get { return gameObject; } }
  public LoadingStates State {
    get { return state; }
    set {
      state = value;
      if (state == LoadingStates.Normal) {
        root.SetActive(true);
      } else {
        root.SetActive(false);
      }
    }
  }
}
