/*
 * Spawns a prefab at shootPoint's position and rotation, falling back to its own transform when
 * shootPoint is unset.
 */
using UnityEngine;

public class ProjectileLauncher : MonoBehaviour
{
    public Transform shootPoint;

    void Awake()
    {
        if (!shootPoint)
        {
            shootPoint = transform;
        }
    }

    public GameObject Shoot(GameObject prefab)
    {
        return Instantiate(prefab, shootPoint.position, shootPoint.rotation);
    }
}
