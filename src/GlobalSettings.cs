/*
 * Keeps one settings object alive across scene loads and exposes the chosen weapon IDs and the
 * sound and music volumes as statics. The first read of Instanse builds the object when none
 * exists. Init then picks a settings asset, loads the volumes from prefs and shares the asset's
 * weapon ID array through weaponsId. The volume setters write each change to prefs and to the
 * asset.
 */
using UnityEngine;

/// <summary> GlobalSettings which excepted from Main scene </summary>
public class GlobalSettings : MonoBehaviour
{
    /*
     * An array position of WeaponChoosedArrayId:
     * 0 - selected body model
     * 1 - pistol
     * 2 - gun
     */

    public static GlobalSettings instanse;
    /// <summary>
    /// Set once Init has run and not reset here, so later GlobalSettings components skip Init in
    /// Awake.
    /// </summary>
    public static bool Inited;
    public GlobalSettingsInfo glSettings;
    public static int[] weaponsId;

    #region Options

    public static float XSensitivity;
    public static float YSensitivity;
    public static bool SoundEnabled = true;
    public static bool MusicEnabled = true;
    private static float soundVolume;
    private static float musicVolume;
    #endregion

    public static GlobalSettings Instanse
    {
        get
        {
            // If the instance does not exist, create the instance.
            if (instanse == null)
            {
                instanse = new GameObject("GlobalSettings", typeof(GlobalSettings)).GetComponent<GlobalSettings>();
                instanse.Init();
            }
            return instanse;
        }
        protected set { instanse = value; }
    }

    public static float SoundVolume
    {
        get { return soundVolume; }
        protected set
        {
            soundVolume = value;
            // A volume of 0 turns the flag off, and any other value turns it on.
            SoundEnabled = soundVolume != 0;
            PlayerPrefsHelper.SetFloat("SoundVolume", soundVolume);
            Instanse.glSettings.SoundVolume = soundVolume;
        }
    }
    public static float MusicVolume
    {
        get { return musicVolume; }
        protected set
        {
            musicVolume = value;
            MusicEnabled = musicVolume != 0;
            PlayerPrefsHelper.SetFloat("MusicVolume", musicVolume);
            Instanse.glSettings.MusicVolume = musicVolume;
        }
    }

    protected void Init()
    {
        // This must come before ReadPrefs: the volume setters read Instanse, and with it still
        // null they would build another object.
        Instanse = this;
        // One made on first access has no settings asset: a blank one, with the sound and music on.
        if (glSettings == null)
        {
            glSettings = ScriptableObject.CreateInstance<GlobalSettingsInfo>();
            glSettings.SoundVolume = glSettings.MusicVolume = 1f;
        }
        ReadPrefs();
        // This is the same array as the asset's, not a copy, so edits through either show in both.
        weaponsId = glSettings.WeaponChoosedArrayId;
        DontDestroyOnLoad(gameObject);
        Inited = true;
    }
    public static void ReadPrefs()
    {
        SoundVolume = PlayerPrefsHelper.GetFloat("SoundVolume", Instanse.glSettings.SoundVolume);
        MusicVolume = PlayerPrefsHelper.GetFloat("MusicVolume", Instanse.glSettings.MusicVolume);
    }
    void Awake()
    {
        if (!Inited)
        {
            Init();
        }
    }
}
