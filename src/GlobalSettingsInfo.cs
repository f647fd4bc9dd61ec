using UnityEngine;

/// <summary> Information about GlobalSettings </summary>
public class GlobalSettingsInfo : ScriptableObject {
    /*
     * An array position of WeaponChoosedArrayId:
     * 0 - selected body model
     * 1 - pistol
     * 2 - gun
     */
    public int[] WeaponChoosedArrayId;
    public float XSensitivity;
    public float YSensitivity;
    /// <summary>
    /// Default volumes, used when no saved preference exists.
    /// </summary>
    public float SoundVolume;
    public float MusicVolume;
}
