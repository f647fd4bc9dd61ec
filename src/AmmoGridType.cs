/// <summary>
/// How a weapon's rounds are drawn on the HUD (RE2Weapon's ammo display setting): as numbers or as
/// a grid of round icons. No code reads it yet.
/// </summary>
public enum AmmoGridType {
  Numbers,
  Grid
}
