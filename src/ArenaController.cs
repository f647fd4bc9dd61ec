/*
 * Runs arena waves. When no tracked enemy is alive, or a wave has lasted timeForRound (60 s),
 * timeForNextWave counts down from waveDelay (10 s), and the next, larger wave spawns at zero.
 * Each wave replaces the tracked list. IsWaveAlive refreshes enemiesLeft and enemiesTotal as a
 * side effect.
 */
using UnityEngine;

public class ArenaController : RE2Utility.Singleton<ArenaController>
{
    float counterDelay = 1;
    float counterLastCount = 0;
    public AudioClip counterSound;
    public AudioClip roundSound;

    float timeForRound = 60;
    float roundStartedTime;

    public int currentWave = 0;
    public float waveDelay { get { return 10f; } }
    public float timeForNextWave = 0;
    public float overAllTimer = 0;
    public int kills = 0;
    public int enemiesLeft = 0;
    public int enemiesTotal = 0;

    public Spawn[] zombieSpawners;
    public Spawn[] boneMonsterSpawners;

    System.Collections.Generic.List<RE2EnemyBase> enemies = new System.Collections.Generic.List<RE2EnemyBase>();
    
    void Start()
    {
        timeForNextWave = waveDelay;
    }
    void Update()
    {
		if (!IsWaveAlive() || Time.timeSinceLevelLoad > roundStartedTime + timeForRound)
		{
			timeForNextWave -= Time.deltaTime;
			if (timeForNextWave <= 0)
			{
				SpawnNextWave ();
				timeForNextWave = waveDelay;
			}

			if (counterSound) {
				if (timeForNextWave < 5) {
					// Above 5 s counterLastCount is reset to 50, so the first tick plays at once,
					// e.g. at 4.98. Later ticks play each time the timer falls a further
					// counterDelay, below 3.98, then 2.98.
					if (timeForNextWave < counterLastCount - counterDelay) {
						counterLastCount = timeForNextWave;
						SoundManager.PlayClip (counterSound, Vector3.zero, 0f, 1f, 1f, 500f);
					}
				} else {
					counterLastCount = 50f;
				}
			}
		}
    }

    bool IsWaveAlive()
    {
        enemiesTotal = enemies.Count;
        enemiesLeft = 0;
        for (int j = 0; j < enemies.Count; j++)
        {
            // Destroyed enemies compare as null and are skipped here, yet still count in
            // enemiesTotal.
            if (enemies[j] && enemies[j].Alive)
                enemiesLeft++;
        }
        return enemiesLeft > 0;
    }
    
    void SpawnNextWave()
    {
        currentWave++;
        // Enemies from earlier waves stop counting once a new wave spawns.
        enemies = new System.Collections.Generic.List<RE2EnemyBase>();

        int zombieCount = GetZombieCountByWave(currentWave);
        int boneMonsterCount = GetBoneMonstersCountByWave(currentWave);

        SpawnOnSpawners(zombieCount, zombieSpawners);
        SpawnOnSpawners(boneMonsterCount, boneMonsterSpawners);

		roundStartedTime = Time.timeSinceLevelLoad;

		if (roundSound) {
			SoundManager.PlayClip (roundSound, Vector3.zero, 0f, 1f, 1f, 500f);
		}
    }

    void SpawnOnSpawners(int count, Spawn[] spawners)
    {
        if (spawners.Length == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            // Each enemy picks a spawner on its own; the upper bound is exclusive and indices may
            // repeat.
            int randomId = Random.Range(0, spawners.Length);
            RE2EnemyBase enemyBase = spawners[randomId].CreateEnemy(spawners[randomId].transform.position);
            enemies.Add(enemyBase);
        }
    }


    int GetZombieCountByWave(int wave)
    {
        // Wave 3 gives 9 zombies, wave 4 gives 16.
        return wave * wave;
    }
    int GetBoneMonstersCountByWave(int wave)
    {
        if(wave < 3)
            return 0;

        // Integer division: waves 3 to 5 give one, waves 6 to 8 give two.
        return wave / 3;
    }
}
