/*
 * Animates the material's _RimValue back and forth between 0 and 1, taking one second each way.
 */
using UnityEngine;

public class RimPingPong : MonoBehaviour
{
    public Renderer rend;
    float autoRimTimer;

    void Update()
    {
        if (rend)
        {
            autoRimTimer = Mathf.PingPong(Time.timeSinceLevelLoad, 1f);
            rend.material.SetFloat("_RimValue", autoRimTimer);
        }
    }
}
