using UnityEngine;

/// <summary>
/// Reads the engine's input once a frame into static fields that the controllers poll.
/// Keys: axes Horizontal/Vertical move, Mouse X/Mouse Y aim, button Fire1 fires, E grabs and uses
/// (one frame per press), F is the melee attack (one frame per press), R or the on-screen
/// ReloadButton reloads.
/// </summary>
public class InputManager : MonoBehaviour {
  public static InputManager Instance;

  const KeyCode GrabKey = KeyCode.E;
  const KeyCode MeleeKey = KeyCode.F;
  const KeyCode ReloadKey = KeyCode.R;

  public static Vector2 aim;
  public static Vector2 move;
  public static bool fire;
  public static bool grab;
  /// <summary>
  /// Lets the jump key also lift the controller at once (CharacterControl.Jump); off unless set.
  /// </summary>
  public static bool canJump;
  public static bool useMouse = !Application.isMobilePlatform;
  public static bool Reload;
  public static bool MeleeAttack;

  static Grabable _grabTarget;
  static bool iconGrab;
  /// <summary>
  /// The grabable picked by its on-screen icon. Picking one reads as a grab press on the next
  /// frame, so GrabController takes that object; setting null drops the pending pick.
  /// </summary>
  public static Grabable grabTarget {
    get { return _grabTarget; }
    set {
      _grabTarget = value;
      iconGrab = value != null;
    }
  }

  float fireBlockedUntil;

  void Awake() {
    Instance = this;
    useMouse = !Application.isMobilePlatform;
  }

  void Update() {
    move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    aim = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

    // Real time, so a block set while the game runs slowed (weapon change) still ends on time.
    fire = Input.GetButton("Fire1") && Time.realtimeSinceStartup >= fireBlockedUntil;

    grab = Input.GetKeyDown(GrabKey) || iconGrab;
    iconGrab = false;

    MeleeAttack = Input.GetKeyDown(MeleeKey);

    bool reload = Input.GetKey(ReloadKey) || ReloadButton.pressed;
    bool reloadWentDown = reload && !Reload;
    Reload = reload;
    if (reloadWentDown) {
      EventsAggregator.RiseReloadButtonPress();
    }
  }

  /// <summary>
  /// Fire reads false for the given seconds, whatever the button does.
  /// </summary>
  public void DisableFireButtonTemporary(float seconds) {
    fireBlockedUntil = Time.realtimeSinceStartup + seconds;
    fire = false;
  }
}
