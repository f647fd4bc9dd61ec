// Stand-in for the on-screen joystick package: the active joysticks, each re-reading its layout on
// Initialise (no touch input here; the game reads movement from the engine's Input).
using System.Collections.Generic;
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public static readonly List<Joystick> Instances = new List<Joystick>();

    /// <summary>Screen point the stick rests on, taken from its transform by Initialise.</summary>
    public Vector2 Center { get; private set; }

    void OnEnable()
    {
        if (!Instances.Contains(this))
            Instances.Add(this);
        Initialise();
    }

    void OnDisable()
    {
        Instances.Remove(this);
    }

    public void Initialise()
    {
        Vector3 p = transform.position;
        Center = new Vector2(p.x, p.y);
    }
}
