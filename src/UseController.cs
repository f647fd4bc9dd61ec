/*
 * On each frame that InputManager.grab is set, casts a ray forward from the main camera up to
 * useDistance and calls OnUse on the Useable found on the hit object or its parents.
 */
using UnityEngine;

public class UseController : MonoBehaviour
{
    /// <summary>
    /// Static, so RimController can derive its doubled highlight range from it.
    /// </summary>
    public static float useDistance = 3;

    // Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (InputManager.grab)
        {
            Use();
        }
    }

    public virtual void Use()
    {
        var useable = CheckForUseAble();
        if (useable)
        {
            useable.OnUse();
        }
    }

    /// <summary>
    /// Returns null when there is no main camera, no hit within useDistance, or no Useable on the
    /// hit object or its parents.
    /// </summary>
    public static Useable CheckForUseAble()
    {
        if (Camera.main)
        {
            var cam = Camera.main.transform;
            var ray = new Ray(cam.transform.position, cam.transform.forward);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, useDistance))
            {
                var useable = hit.transform.GetComponentInParent<Useable>();
                if (useable)
                {
                    return useable;
                }
            }
        }
        return null;
    }
}
