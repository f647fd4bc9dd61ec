/*
 * Lets an object be carried. OnBeginGrab parents it to a mount and makes its rigidbody kinematic
 * with no gravity, and Update keeps it snapped to the mount. OnEndGrab detaches it and throws it
 * with an impulse. Enabled instances are tracked in a static list, and clicking its icon makes it
 * InputManager.grabTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grabable : Useable
{
    Transform mount;
    bool isGrabbed;
    Rigidbody rig;

    public static List<Grabable> instances = new List<Grabable>();


    void OnEnable()
    {
        instances.Add(this);
    }

    void OnDisable()
    {
        instances.Remove(this);
    }

    // Use this for initialization
    void Start()
    {
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isGrabbed)
        {
            transform.position = mount.position;
            // Halving the remaining rotation each frame eases it toward the mount's orientation.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, 0.5f);
        }
    }

    public void OnBeginGrab(Transform mnt)
    {
        isGrabbed = true;
        rig.useGravity = false;
        rig.isKinematic = true;
        mount = mnt;

        transform.parent = mount;
    }

    public void OnEndGrab(Vector3 force)
    {
        isGrabbed = false;
        rig.useGravity = true;
        rig.isKinematic = false;
        rig.AddForce(force, ForceMode.Impulse);

        transform.parent = null;
    }

    public override void OnIconClick()
    {
        InputManager.grabTarget = this;
    }
}
