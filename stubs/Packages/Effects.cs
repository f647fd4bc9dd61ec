// Stand-in for the visual-effect package's projectile settings: an effect that flies toward its Target
// and reports the collider it reaches through CollisionEnter.
using System;
using UnityEngine;

public class CollisionInfo : EventArgs
{
    public RaycastHit Hit;
}

public class EffectSettings : MonoBehaviour
{
    public GameObject Target;
    public float MoveSpeed = 10f;
    public float MoveDistance = 100f;   // destroyed after flying this far without a hit
    public int LayerMask = Physics.DefaultRaycastLayers; // what it collides with (triggers never)
    public float DestroyTimeDelay = 1f; // stays at the hit point this long

    public event EventHandler<CollisionInfo> CollisionEnter;

    float flown;
    bool done, reached;

    /// <summary>
    /// Homes on the Target's current position (straight on once there or with no Target) and casts
    /// over each frame's step; the first collider met, not its own, stops it there and raises CollisionEnter.
    /// </summary>
    void Update()
    {
        if (done)
            return;
        Vector3 pos = transform.position;
        float step = MoveSpeed * Time.deltaTime;
        Vector3 dir = Target && !reached ? Target.transform.position - pos : transform.forward;
        reached |= dir.magnitude <= step;
        if (dir.sqrMagnitude < 1e-8f)
            dir = transform.forward;
        dir = dir.normalized;
        transform.rotation = Quaternion.LookRotation(dir);

        RaycastHit hit;
        if (Cast(pos, dir, step, out hit))
        {
            done = true;
            transform.position = hit.point;
            if (CollisionEnter != null)
                CollisionEnter(this, new CollisionInfo { Hit = hit });
            Destroy(gameObject, DestroyTimeDelay);
            return;
        }
        transform.position = pos + dir * step;
        flown += step;
        if (flown >= MoveDistance)
        {
            done = true;
            Destroy(gameObject);
        }
    }

    bool Cast(Vector3 origin, Vector3 dir, float dist, out RaycastHit hit)
    {
        // Hits on the effect's own colliders are stepped past.
        for (int i = 0; i < 8 && dist > 0f; i++)
        {
            if (!Physics.Raycast(new Ray(origin, dir), out hit, dist, LayerMask, QueryTriggerInteraction.Ignore))
                return false;
            if (!IsOwn(hit.transform))
                return true;
            float moved = Vector3.Distance(origin, hit.point) + 0.001f;
            origin = hit.point + dir * 0.001f;
            dist -= moved;
        }
        hit = default(RaycastHit);
        return false;
    }

    bool IsOwn(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t == transform)
                return true;
        return false;
    }
}
