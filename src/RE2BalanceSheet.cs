/*
 * ScriptableObject asset holding an array of levels, each with one float criteria value.
 */
using UnityEngine;

public class RE2BalanceSheet : ScriptableObject
{
    [System.Serializable]
    public class RE2ExperienceLevel
    {
        public float criteria;
    }

    public RE2ExperienceLevel[] levels;
}
