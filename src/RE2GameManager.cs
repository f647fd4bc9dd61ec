/*
 * Persistent singleton that keeps player progress in PlayerPrefsHelper keys: experience, level,
 * money, kill and death totals, and per-element collected flags. Setting EXP compares against the
 * next level's criteria in expSheet and advances Level.
 */
using UnityEngine;
using RE2Utility;
using UnityEngine.UI;

public class RE2GameManager : Singleton<RE2GameManager>
{
    public RE2Element[] Elements;

    public RE2ExperienceBalanceSheet expSheet;

    // Preferences

    public float EXP
    {
        get { return PlayerPrefsHelper.GetFloat("RE2_EXP", 0); }
        set
        {
            // At most one level is gained per assignment, and only when value strictly exceeds the
            // next criteria. At Level 0 with criteria 100, setting 100 stays at 0, while 150 moves
            // to 1. EXP itself keeps accumulating.
            if (Level + 1 < expSheet.levels.Length && value > expSheet.levels[Level + 1].criteria)
            {
                Level++;
                HandleEXPLevelUp();
            }

                PlayerPrefsHelper.SetFloat("RE2_EXP", value);
        }
    }

    public static int Level
    {
        get { return PlayerPrefsHelper.GetInt("RE2_LVL", 0); }
        set { PlayerPrefsHelper.SetInt("RE2_LVL", value); }
    }

    public static float Money
    {
        get { return PlayerPrefsHelper.GetFloat("RE2_Money", 0); }
        set { PlayerPrefsHelper.SetFloat("RE2_Money", value); }
    }

    public static int KillsTotal
    {
        get { return PlayerPrefsHelper.GetInt("RE2_KillsTotal", 0); }
        set { PlayerPrefsHelper.SetInt("RE2_KillsTotal", value); }
    }

    public static int DeathsTotal
    {
        get { return PlayerPrefsHelper.GetInt("RE2_DeathsTotal", 0); }
        set { PlayerPrefsHelper.SetInt("RE2_DeathsTotal", value); }
    }

    // Main

    public void HandleLevelComletion(int levelNum, float expGain)
    {
        EXP += expGain;
    }

    void HandleEXPLevelUp()
    {

    }

    public void HandleElement(int num)
    {
        Elements[num].collected = true;
    }

    // Use this for initialization
    void Start () {
        // -1 is SleepTimeout.NeverSleep, which keeps the screen on.
        Screen.sleepTimeout = -1;

        // A later copy destroys itself, so the first instance survives scene loads.
        if(RE2GameManager.Instance == this)
            DontDestroyOnLoad(gameObject);
        else Destroy(gameObject);
    }
}

[System.Serializable]
public class RE2Element
{
    public string name;
    public Sprite icon;
    public bool collectedFromStart;

    /// <summary>
    /// The flag is stored under a key built from name, so elements sharing a name share one flag.
    /// collectedFromStart forces true whatever is stored.
    /// </summary>
    public bool collected {
        get {
            if (collectedFromStart || PlayerPrefsHelper.GetInt(name+".RE2Element.collected", 0) != 0)
                return true;
            else
                return false;
        }
        set { PlayerPrefsHelper.SetInt(name+".RE2Element.collected", (value) ? 1 : 0); }
    }
}
