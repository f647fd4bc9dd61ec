/*
 * When a collider enters the trigger, a PlayerHealth among its parents dies by falling, and a
 * Zombie there is told to Die.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	float damage = 9999;

	void OnTriggerEnter(Collider col)
	{
		var player = col.GetComponentInParent <PlayerHealth>();

		if (player)
		{
			Die (player);
		}

		var zombie = col.GetComponentInParent <Zombie>();
		if (zombie)
		{
			zombie.Die();

		}
	}

	void Die(PlayerHealth player)
	{
		if (player)
		{
			player.Fall ();
		}
	}
}
