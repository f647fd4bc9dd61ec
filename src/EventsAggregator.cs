using System;

/// <summary>
/// Game-wide events. Subscribers add and remove their handlers; the Rise methods raise an event
/// when it has any subscriber.
/// </summary>
public static class EventsAggregator {
  // Nothing in the game raises AutoAIM or KillAllZombies; they only have listeners.
  public static event Action AutoAIM;
  public static event Action ZombieDeath;
  public static event Action ReloadButtonPress;
  public static event Action TestEvent;
  public static event Action KillAllZombies;

  public static void RiseTestEvent() {
    if (TestEvent != null) {
      TestEvent();
    }
  }

  public static void RiseZombieDeath() {
    if (ZombieDeath != null) {
      ZombieDeath();
    }
  }

  /// <summary>
  /// Raised by InputManager on the frame the reload input goes down.
  /// </summary>
  public static void RiseReloadButtonPress() {
    if (ReloadButtonPress != null) {
      ReloadButtonPress();
    }
  }
}
