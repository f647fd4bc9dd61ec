using UnityEngine;

namespace RE2Utility
{
    /// <summary>
    /// Helpers for camera-centred aiming and random offsets.
    /// </summary>
    public static class RE2Vectors
    {
        /// <summary>
        /// Casts from the main camera along its forward axis. Returns every T on the hit object and
        /// its parents, or null when nothing on layerMask is hit within distance.
        /// </summary>
        public static T[] Raycast<T>(out RaycastHit hit, float distance, LayerMask layerMask)
        {
            var raycast = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
            CDebug.DrawRay(raycast.origin, raycast.direction, default(Color), 0f, false);
            if (Physics.Raycast(raycast, out hit, distance, layerMask))
            {
                return hit.transform.GetComponentsInParent<T>();
            }
            return null;
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so each axis falls in [-x, x-1]. For
        /// example, x = 3 gives -3..2.
        /// </summary>
        public static Vector3 RandomVector3(int x, int y, int z)
        {
            return new Vector3(Random.Range(-x, x), Random.Range(-y, y), Random.Range(-z, z));
        }
    }
}
