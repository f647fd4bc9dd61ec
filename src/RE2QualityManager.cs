using UnityEngine;

/// <summary>
/// Holds the graphics quality the scene runs at; parts that cost too much at the lowest level
/// (such as car lights) remove themselves.
/// </summary>
public class RE2QualityManager : MonoBehaviour {
  public enum RE2QualityLevel {
    minimum,
    medium,
    maximum
  }

  public static RE2QualityManager Instance;

  public RE2QualityLevel currentLevel = RE2QualityLevel.maximum;

  void Awake() {
    Instance = this;
  }
}
