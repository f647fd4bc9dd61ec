using UnityEngine;

/// <summary>
/// Picks the first zombie, in the order SortTransforms leaves them, that is within distance and
/// inside a cone of half-angle radius degrees.
/// </summary>
public class RE2AutoAim : MonoBehaviour {
    public float distance;
    public float radius;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    }

    void Aim()
    {
        var zombies = RE2EnemyBase.Zombies.ToArray();
        RE2Utility.RE2TransformUtils.SortTransforms(ref zombies, transform);

        var target = GetNearestEnemy(zombies);
    }

    RE2EnemyBase GetNearestEnemy(RE2EnemyBase[] list)
    {
        foreach(var zombie in list)
        {
            // The first zombie that passes both the range and the cone test wins, so the sort
            // order decides the target.
            if (Vector3.Distance(zombie.transform.position, transform.position) < distance && ConeCollision(radius, zombie.transform, transform))
                return zombie;
        } 
        return null;
    }

    bool ConeCollision(float radius, Transform target, Transform pivot)
    {
        Vector3 vecTarget = target.position - pivot.position;

        // The angle is measured against the pivot's own forward, so the cone turns with the pivot.
        if (Vector3.Angle(vecTarget, pivot.forward) < radius)
            return true; else
            return false;
    }
}
