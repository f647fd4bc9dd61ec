/*
 * Keeps every heartbeat source playing but muted from Awake, then each frame unmutes at most one
 * of them, chosen by the player's health fraction. All volumes are scaled by the global sound
 * volume.
 */
using UnityEngine;

public class HeartBeat : MonoBehaviour
{
    public AudioSource[] beats;
    float[] defaultVolumes;

    void Awake()
    {
        defaultVolumes = new float[beats.Length];
        for (int i = 0; i < beats.Length; i++)
        {
            defaultVolumes[i] = beats[i].volume;
        }

        // Starting all sources muted means switching beats later only toggles mute and never
        // restarts playback.
        for (int i = 0; i < beats.Length; i++)
        {
            beats[i].mute = true;
            beats[i].Play();
        }
    }

    void Update ()
    {
		if (beats.Length > 2 && PlayerHealth.Instance)
        {
            float currentHP = PlayerHealth.Instance.currentHealth / PlayerHealth.Instance.maxHealth;
            AudioSource currentBeat = null;
            // Later checks override earlier ones. For example, a fraction of 0.2 ends on beats[2],
            // 0.4 on beats[1] and 0.6 on beats[0]. Above 0.75 nothing is chosen, so all stay
            // muted.
            if (currentHP > 0.5f && currentHP < 0.75f)
            {
                currentBeat = beats[0];
            }

            if (currentHP < 0.5f)
            {
                currentBeat = beats[1];
            }

            if (currentHP < 0.25f)
            {
                currentBeat = beats[2];
            }

            for (int i = 0; i < beats.Length; i++)
            {
                // Scaling always starts from the Awake snapshot, so volume changes never compound
                // from frame to frame.
                beats[i].volume = defaultVolumes[i] * GlobalSettings.SoundVolume;
                if (beats[i] == currentBeat)
                {

                    beats[i].mute = false;
                }
                else
                {
                    beats[i].mute = true;
                }
            }

        }
    }
}
