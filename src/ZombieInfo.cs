using System;
using UnityEngine;

/// <summary>
/// Data of one enemy kind: its model, figures and sounds. Zombie and RE2EnemyBase copy it onto
/// themselves; an explosive kind gets an Explosive set from eSettings.
/// </summary>
public class ZombieInfo : ScriptableObject {
  /// <summary>
  /// The figures copied onto the Explosive that an explosive enemy carries.
  /// </summary>
  [Serializable]
  public class ExplosiveSettings {
    public float health = 10;
    public GameObject blood;
    public float explosionForce = 100;
    public float radius = 5;
  }

  public int ID;
  public GameObject modelPrefab;

  public int maxHP = 100;
  public int hp = 100;
  public int damage = 10;

  public float moveSpeed = 1;
  public float angularSpeed = 120;
  public float attackSpeed = 1;
  public float attackRange = 1.5f;
  public float detectionRadius = 15;

  public bool canHear = true;
  public bool explosive;
  public bool rootMotion;
  public bool fast;
  public bool dontDestroyBody;

  public AudioClip[] attackClips = new AudioClip[0];

  public ExplosiveSettings eSettings = new ExplosiveSettings();
}
