/*
 * Empty component with no behavior of its own.
 */
using UnityEngine;
public class RE2EnemyZombie : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
