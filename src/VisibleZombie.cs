/*
 * Keeps ZombiesAutoAim's list in step with the zombies on screen. FixedUpdate reads alive from the
 * parent Zombie. It starts the AddListAim coroutine once when the zombie is alive and removes this
 * from the list when it dies. While alive, the coroutine runs every frame: it adds or removes this
 * as the renderer's visibility changes, records the angle and distance to the player, and disables
 * the renderer beyond 50 units, enabling it again within that range.
 */
using UnityEngine;
using System.Collections;

public class VisibleZombie : MonoBehaviour
 {
	public Renderer renderSkin;
	public bool isVisible = false;
    public bool outDistanse = false;

	public bool alive = false;

	public Transform centre;
	Vector3 position;
	Vector3 eulerRotation;
	Transform player;
	public float Angle;
    public float distanse;
	bool startedCoroutine;

	void Awake()
	{
		renderSkin = GetComponent<Renderer>();
		// Needs an object tagged Player to exist when Awake runs.
		player = GameObject.FindWithTag("Player").GetComponent<Transform>();
	}

	void FixedUpdate()
	{
		alive = GetComponentInParent<Zombie>().alive;

		if (!startedCoroutine && alive)
        {
            StartCoroutine(AddListAim());
            // The flag makes sure only one coroutine is started for each stretch of being alive.
            startedCoroutine = true;
		}
        else if (startedCoroutine && !alive)
        {
            StopCoroutine(AddListAim());
            // The coroutine loop ends once alive is false, so the list entry is removed here
            // instead.
            ZombiesAutoAim.Instanse.Zombies.Remove(this);
            startedCoroutine = false;
        }
	}

	IEnumerator AddListAim()
    {
        while (alive)
        {
            // The isVisible flag makes adds and removes happen only when visibility changes, and
            // only while ZombiesAutoAim.Instanse exists.
            if (renderSkin.isVisible && !isVisible)
             {
                 isVisible = true;
                 if (ZombiesAutoAim.Instanse && ZombiesAutoAim.Instanse.Zombies != null)
                 {
                     ZombiesAutoAim.Instanse.Zombies.Add(this);
                 }
             }
            else if (!renderSkin.isVisible && isVisible)
             {
                 isVisible = false;
                 if (ZombiesAutoAim.Instanse && ZombiesAutoAim.Instanse.Zombies != null)
                 {
                     ZombiesAutoAim.Instanse.Zombies.Remove(this);
                 }
             }

             // The view angle: between the player's facing and the direction to this zombie.
             Angle = Vector3.Angle(player.forward, transform.position - player.position);
             distanse = Vector3.Distance(player.position,transform.position);

            // The outDistanse flag means the renderer is toggled only when the zombie crosses 50
            // units, not on every frame.
            if (distanse > 50f && !outDistanse)
            {
                outDistanse = true;
                renderSkin.enabled = false;
            }
            else if (distanse <= 50f && outDistanse)
            {
                outDistanse = false;
                renderSkin.enabled = true;
            }
            yield return null;
        }
     }
 }
