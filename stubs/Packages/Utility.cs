// Stand-in for the utility package (UnityStandardAssets.Utility): the component that lets a spawned
// particle effect clean itself up, destroying its object after a while.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class ParticleSystemDestroyer : MonoBehaviour
    {
        public float minDuration = 8f;
        public float maxDuration = 10f;
        float endTime = -1f;

        void Start()
        {
            endTime = Time.time + Random.Range(minDuration, maxDuration);
        }

        void Update()
        {
            if (endTime >= 0f && Time.time >= endTime)
            {
                endTime = -1f;
                Destroy(gameObject);
            }
        }
    }
}
