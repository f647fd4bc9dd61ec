/// <summary>
/// Cheat switches: PlayerHealth stops taking damage while immortal is on, and WeaponShoot stops
/// spending rounds while infinityAmmo is on.
/// </summary>
public static class Cheats {
  public static bool immortal;
  public static bool infinityAmmo;
}
