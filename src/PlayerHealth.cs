/*
 * Tracks the player's health as a singleton. While the player is alive, health regenerates at 5
 * per second. The health bar's alpha grows as health drops and pulses once health is at or below a
 * quarter, and reaching zero or falling runs the death sequence. Death disables movement, camera
 * and walk-animation controllers, hides the hands, adds a Rigidbody tipped by a torque, and stops
 * counting kills from zombie death events.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class PlayerHealth : MonoBehaviour
{
	public static PlayerHealth Instance;

	float _currentHealth;
	public float currentHealth
	{
		get{ return _currentHealth; }
		set
		{
			// Only a drop while alive plays the damage sound and vibrates; gains and changes after
			// death are silent.
			if (value < _currentHealth && Alive)
			{
				SoundManager.Instance.PlayPlayerDamage();
				Handheld.Vibrate();
			}
			_currentHealth = value; 
		}
	}
	public float maxHealth = 100;
	public float speed = 1;
	float health;
	
	public AudioClip[] deathScreams;
	public AudioClip[] fallScreams;

	public Image healthImage;
	public GameObject CanvasController;

	public GameObject Hands;

	Color alpha;
	bool filled;
	bool pulsed;
	bool deathDone;
	bool gameOver;

	public Text countKillsText;

	Animation deathAnim;
	CapsuleCollider capsule;
	Rigidbody rb;

	public bool Alive;

	public int countKills;

	bool invulnearability;

	void Awake () 
	{
		Stats.killsThisRound = 0;

		if (Instance) 
		{
			Destroy(gameObject);
		} 
		else
		{
			Instance = this;
		}
			
		// inited is true only if the health bar, canvas controller and Animation were all found;
		// otherwise Update skips the health logic.
		inited = Init ();
	}
	
	bool inited;
	bool Init()
	{
		EventsAggregator.ZombieDeath += Kills;
		
		GameObject healthBar = GameObject.FindWithTag("HealthBar");
		if (healthBar) healthImage = healthBar.GetComponent<Image>();
		CanvasController = GameObject.FindWithTag ("CanvasController");
		deathAnim = GetComponentInChildren<Animation> ();
		capsule = GetComponent <CapsuleCollider> ();
		capsule.enabled = false;

		health = maxHealth;
		currentHealth = health;
		if (healthImage) alpha = healthImage.color;
		Alive = true;

		if (healthImage && CanvasController && deathAnim)
		{
			return true;
		}

		return false;
	}

	void Update ()
	{
		if ((Application.isEditor && Input.GetKeyDown (KeyCode.O)) || Cheats.immortal)
		{
			invulnearability = true;
		}

		if (inited)
		{
			// health becomes a 0..1 fraction here; 40 of 100 gives 0.4, so the bar alpha becomes
			// 0.6.
			health = currentHealth / maxHealth;
			
			if (Alive)
			{
				if (health < 1)
				{
					currentHealth+= Time.deltaTime * 5f;
				}
			}
			
			if (health > 0.25f)
			{
				alpha.a = 1 - health;
			}
			
			// The pulse starts once, when health first reaches 0.25 or below; at zero Die runs
			// every frame but returns at once if already dead or invulnerable.
			if (health <= 0.25f && health > 0 && !pulsed)
			{
				pulsed = true;
				StartCoroutine(healthPuls());
			}
			else if (health <= 0)
			{
				Die (deathScreams);
			}
			
			if (health <= 0.25)
			{
				// Lower health makes the pulse faster: at 0.1 health it runs at 0.9 per second.
				speed = 1 - health;
			}
			
			if (!gameOver && !Alive)
			{
				gameOver = true;
				StartCoroutine(GameOverScreen());
			}	
			healthImage.color = alpha;
		}

		// On levels whose name contains Bridge, dropping below y = -0.5 counts as a fall.
		if (Application.loadedLevelName.Contains ("Bridge")) 
		{
			if (transform.position.y < -0.5f)
			{
				Fall();
			}
		}
		
	}


	void Die(AudioClip[] clips)
	{
		if (!Alive)return;
		if (invulnearability)return;
		SoundManager.PlayClip(clips[Random.Range(0,clips.Length)], transform.position);
		RE2GameManager.DeathsTotal++;
		pulsed = false;
		Alive = false;
		
		StopCoroutine(healthPuls());		
		alpha.a = 1 - health;
		CharacterControl.Instanse.enabled = false;
		CameraRotate.Instanse.enabled = false;
		WalkAnimationCharacter.Instanse.enabled = false;
		GUICTRL.Instance.game.OnEnd ();
		DisableHands ();
		capsule.enabled = true;
		if (!rb) 
		{
			rb = gameObject.AddComponent<Rigidbody> ();
		}
		rb.AddRelativeTorque (Vector3.right * 0.25f, ForceMode.Impulse);
		EventsAggregator.ZombieDeath -= Kills;
 
		if (deathAnim && !deathAnim.isPlaying)
		{
			deathAnim.CrossFade("DeathPlayer");
			deathAnim = null;
		}
		Hands.SetActive (false);
		if (!deathDone)
		{
			deathDone = true;
		}
	}

	public void Fall()
	{
		Die (fallScreams);
	}

	void DisableHands()
	{
		foreach (Transform bone in Camera.main.transform)
		{
			bone.gameObject.SetActive(false);
		}
	}

	void Kills()
	{
		countKills ++;
	}

	void OnDestroy()
	{
		EventsAggregator.ZombieDeath -= Kills;
	}

	public void YouWinBitch()
	{
		gameOver = true;
		StartCoroutine(GameOverScreen());
	}

	IEnumerator healthPuls()
	{
		// Alpha climbs past 1, sinks to 0.75 and repeats, for as long as pulsed stays true; Die
		// clears pulsed, which ends the loop.
		while (pulsed)
		{
			if (!filled)
			{
				alpha.a += Time.deltaTime * speed;
				if (alpha.a > 1)
				{
					filled = true;
				}
			} 
			else
			{
				alpha.a -= Time.deltaTime * speed;
				if (alpha.a < 0.75f)
				{
					filled = false;
				}
			}
		yield return null;
		}
		yield return null;
	}

	bool filledBackground;
	bool filledText;

	IEnumerator GameOverScreen()
	{
		yield return null;
		
	}
}
