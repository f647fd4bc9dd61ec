/*
 * Singleton assigned in Start. Each frame it casts a ray forward from the main camera, up to twice
 * UseController.useDistance, and stores the RimAble on the hit object or its parents, or null if
 * there is none.
 */
using UnityEngine;

public class RimController : MonoBehaviour
{
    public static RimController Instance;

    public RimAble currentRimable;
    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        currentRimable = null;

        var cam = Camera.main.transform;
        var ray = new Ray(cam.transform.position, cam.transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, UseController.useDistance * 2))
        {
            RimAble rimable = hit.transform.GetComponentInParent<RimAble>();
            if (rimable)
            {
                currentRimable = rimable;
            }
        }
    }
}
