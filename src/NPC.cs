/*
 * Base class holding public NPC stats and virtual Unity hooks that subclasses override. TakeDamage
 * clamps hp at zero and, on reaching zero, counts a kill only while still alive and then calls
 * Die, which clears alive.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
	public string name;

	public int maxHP = 1;
	public int hp = 1;
	public float moveSpeed = 1;
	public float angularSpeed = 1;
	public float attackSpeed = 1;
	public float attackRange = 1;
	public int damage = 1;
	public bool alive = true;
    public bool inited = true;

    protected virtual void Initialze()
    {
       inited = false;
       inited = true;
    }

    protected virtual void Awake()
	{
	}

	// Use this for initialization
	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
	}

	protected virtual void OnAnimatorMove()
	{
	}

	public virtual void TakeDamage(int dmg)
	{
		hp -= dmg;
		if (hp <= 0)
		{
			hp = 0;
			// The alive check keeps later lethal hits from counting the same kill again.
			if(alive) Stats.killsThisRound++;
			Die();
		}
	}

	public virtual void Die()
	{
		alive = false;
	}

    protected virtual void SubscribeEvents()
    {
    }

    protected virtual void UnsubscribeEvents()
    {
    }
}
