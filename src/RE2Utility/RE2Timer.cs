/*
 * Repeatable returns true, and restarts the wait, only once more than delay seconds of level time
 * have passed since the last true.
 */
using UnityEngine;

namespace RE2Utility
{
    public class RE2Timer
    {
        float lastTimeActiavated;


        public bool Repeatable(float delay)
        {
            if (Time.timeSinceLevelLoad > lastTimeActiavated + delay)
            {
                lastTimeActiavated = Time.timeSinceLevelLoad;
                return true;
            }
            return false;
        }
    }
}
