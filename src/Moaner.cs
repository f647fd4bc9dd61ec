/*
 * Plays moans for the zombie on the same object. Repeated moans are spaced delay seconds after
 * each clip ends, and run moans are picked by the zombie's random value. A one-time spotted clip
 * plays the first time playerSpoted turns true. Every AudioSource that SoundManager hands back is
 * kept, so those components can be destroyed once the zombie is dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Moaner : MonoBehaviour
{
    public float delay;

    public AudioClip[] moans;
    public AudioClip[] runMoans;
    public AudioClip[] playerSpoted;

    List<AudioSource> currentSources;
    bool playerSpotedPlayed;
    float lastTimeMoan;
    Zombie z;

    void Start ()
    {
        currentSources = new List<AudioSource>();
        // The integer Range gives 0 to 4 seconds, which staggers the first moan between zombies.
        lastTimeMoan = UnityEngine.Random.Range(0, 5);
        z = GetComponent<Zombie>();
	}
	
	void Update ()
    {
		if (z.alive)
        {
            if (Time.timeSinceLevelLoad > lastTimeMoan + delay)
            {
                // Between 0.25 and 0.5 a run moan is played instead of the normal one; the next
                // delay counts from the played clip.
                if (z.currentRandomValue > 0.25f && z.currentRandomValue < 0.5f)
                {
                    lastTimeMoan = Time.timeSinceLevelLoad + Play(runMoans);
                }
                else
                {
                    lastTimeMoan = Time.timeSinceLevelLoad + Play(moans);
                }
            }
        }

        if (!playerSpotedPlayed)
        {
            if (z.playerSpoted)
            {
                playerSpotedPlayed = true;
                Play(playerSpoted);
            }
        }

        // This runs every frame while dead; the check skips sources that are already destroyed.
        if (!z.alive)
        {
            for (int i = 0; i < currentSources.Count; i++)
            {
                if (currentSources[i])
                {
                    DestroyImmediate(currentSources[i]);
                }
            }
        }
	}

    float Play(AudioClip[] clips)
    {
        AudioSource source;
        // PlayRandomClip returns the chosen index, which is used to read that clip's length for
        // timing.
        float lenghts = clips[SoundManager.PlayRandomClip(clips, transform.position, out source, 1f, 0.5f)].length;
        currentSources.Add(source);

        return lenghts;
    }
}
