using System;

/// <summary>
/// An entry of ZombiesSpawn's list sorted by distance to the player.
/// </summary>
[Serializable]
public class DistanseToPlayer {
  public float Distanse;
}
