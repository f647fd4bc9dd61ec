/*
 * Draws Random.value (0 to 1) and redraws recursively until it lies strictly inside (min1, max1)
 * or (min2, max2); with (0.1, 0.2) and (0.8, 0.9), 0.5 is rejected.
 */
using UnityEngine;

namespace RE2Utility
{
    public static class RE2Math
    {
        public static float GetRandomInTwoRanges(float min1, float max1, float min2, float max2)
        {
            float value = Random.value;
            if (value > min1 && value < max1 ||
                (value > min2 && value < max2))
            {
                return value;
            }
            else
            {
                return GetRandomInTwoRanges(min1, max1, min2, max2);
            }
        }
    }
}
