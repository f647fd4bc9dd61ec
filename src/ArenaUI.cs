/*
 * Shows the arena state read from ArenaController each frame and plays a two-second wave splash.
 * The countdown shows while timeForNextWave differs from waveDelay. On the frame a spawn resets it
 * to waveDelay, the still-visible countdown starts the splash and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class ArenaUI : MonoBehaviour
{
	public Text currentWave;
	public Text timeForNextWave;
	public Text overAllTimer;
	public Text kills;
	public Text enemies;

	public GameObject waveSplash;
	public Text waveSplashText;

	Scaler cd;

	void Awake()
	{
		// Destroy takes effect at the end of the frame, so the rest of Awake still runs.
		if (!ArenaController.Instance)
		{
			Destroy(gameObject);
		}

		cd = timeForNextWave.GetComponent<Scaler>();
		waveSplash.SetActive(false);
	}

	void Update()
	{
		transform.GetChild(0).gameObject.SetActive(GUICTRL.Instance.game.State == GUIGame.GameStates.Normal);

		if (Mathf.Abs(ArenaController.Instance.timeForNextWave - ArenaController.Instance.waveDelay) > float.Epsilon)
		{
            timeForNextWave.gameObject.SetActive(true);
			timeForNextWave.text = ArenaController.Instance.timeForNextWave.ToString("0.0");
			// Scaler gets the remaining fraction, e.g. 7.5 of 10 s gives 0.75.
			if (cd)
				cd.Tick(ArenaController.Instance.timeForNextWave / ArenaController.Instance.waveDelay);
		}
		else if (timeForNextWave.gameObject.activeSelf)
		{
			OnWaveStarted();
            timeForNextWave.gameObject.SetActive(false);
		}

		currentWave.text = ArenaController.Instance.currentWave.ToString();
		if (PlayerHealth.Instance.Alive)
		{ 
			// Updates only while the player lives, so the shown time stops on death.
			overAllTimer.text = Time.timeSinceLevelLoad.ToString("0.0");
		}
		kills.text = Stats.killsThisRound.ToString();
		enemies.text = ArenaController.Instance.enemiesLeft + "/" + ArenaController.Instance.enemiesTotal;
	}

	void OnWaveStarted()
	{
		StartCoroutine(WaveSplashTicker(waveSplash.GetComponent<Scaler>()));
	}

	System.Collections.IEnumerator WaveSplashTicker(Scaler scaler)
	{
		// No splash in the level's first second, when the timer still holds its initial waveDelay.
		if (Time.timeSinceLevelLoad < 1)
			yield break;

		waveSplash.SetActive(true);
		float startTime = Time.timeSinceLevelLoad;
		float length = 2f;
		while (Time.timeSinceLevelLoad < startTime + length)
		{
			waveSplashText.text = currentWave.text;
			// Progress runs from 0 to 1 over the two seconds, e.g. 0.25 after half a second.
			scaler.Tick((Time.timeSinceLevelLoad - startTime) / length);
			yield return null;
		}
		waveSplash.SetActive(false);
	}
}
