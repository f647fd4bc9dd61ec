/*
 * Plays an enemy's voice lines and tracks the audio sources started for it. Moans repeat on a
 * timer, and a spotted line plays once when the controller first targets the player. Every tracked
 * source is destroyed each frame while the enemy is dead or muted.
 * RE2EnemyController.PlayRandomClip adds its sources to the same list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RE2Utility;


public class RE2EnemySounds : MonoBehaviour
{
    public float delay;
    public AudioClip[] moans;
    public AudioClip[] runMoans;
    public AudioClip[] playerSpoted;

    public List<AudioSource> currentSources;

    bool playerSpotedPlayed;
    float lastTimeMoan;
    RE2EnemyBase b;
    void Start()
    {
        currentSources = new List<AudioSource>();
        // Integer overload of Range, so the first moan is staggered by 0 to 4 s plus delay.
        lastTimeMoan = UnityEngine.Random.Range(0, 5);
        b = GetComponent<RE2EnemyBase>();
    }

    void Update()
    {
        if (!b.muted && b.Alive && Time.timeSinceLevelLoad > lastTimeMoan + delay)
        {
            // Above 0.75 the run moan plays instead of the regular one; the next moan waits for the
            // played clip's length plus delay.
            if (b.Controller.CurrentRandomValue > 0.75f)
            {
                lastTimeMoan = Time.timeSinceLevelLoad + Play(runMoans);
            }
            else
            {
                lastTimeMoan = Time.timeSinceLevelLoad + Play(moans);
            }
        }

        if (!b.muted && !playerSpotedPlayed && b.Controller.IsTargetPlayer)
        {
            // The flag limits this line to one play per enemy.
            playerSpotedPlayed = true;
            Play(playerSpoted);
        }

        if (!b.Alive || b.muted)
        {
            for (int i = 0; i < currentSources.Count; i++)
            {
                if (currentSources[i])
                    UnityEngine.Object.DestroyImmediate(currentSources[i]);
            }
        }
    }

    void OnAttack()
    {
        // Picks a random clip from Info.attackClips; nothing plays when muted or when there are no
        // clips.
        if (!b.muted && b.Info.attackClips.Length > 0)
            SoundManager.PlayClip(b.Info.attackClips[UnityEngine.Random.Range(0, b.Info.attackClips.Length)], transform.position, 1, 1, 1, 500);
    }

    float Play(AudioClip[] clips) 
    {
        AudioSource s;
        // Returns the chosen clip's length so Update can schedule the next moan; the returned
        // index is used to read clips, so clips must not be empty.
        int randomI = SoundManager.PlayRandomClip(clips, transform.position, out s, 1, 0.85f);
        float length = clips[randomI].length;
        currentSources.Add(s);
        return length;
    }
}
