using UnityEngine;

/// <summary>
/// The lose or win panel; GUIGame shows and hides its object at the end of a level.
/// </summary>
public class EndGameWidget : MonoBehaviour {
}
