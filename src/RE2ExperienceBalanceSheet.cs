/*
 * Scriptable asset turning experience totals into one-based levels through per-level thresholds
 * and reward items.
 */
using UnityEngine;

public class RE2ExperienceBalanceSheet : ScriptableObject
{
    [System.Serializable]
    public class RE2ExperienceLevel
    {
        public float criteria;
        public RE2Item[] revards;
    }

    public RE2ExperienceLevel[] levels;

    /// <summary>
    /// Returns one plus the last index whose criteria exp strictly exceeds, e.g. criteria
    /// {0,100,250} with exp 150 gives 2; none exceeded gives 1.
    /// </summary>
    public int GetLevelByExp(float exp) {
        int level = 0;
        for (int i = 0; i < levels.Length; i++)
        {
            if (exp > levels[i].criteria)
                level = i;
        }

        return level + 1;
    }
}
