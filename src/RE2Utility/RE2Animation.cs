/*
 * Plays a uniformly random clip from the array on the Animation, by name, and returns that clip.
 */
using UnityEngine;

namespace RE2Utility
{
    public static class RE2Animation
    {
        public static AnimationClip PlayRandomAnimation(Animation an, AnimationClip[] clips)
        {
            AnimationClip clip = clips[Random.Range(0, clips.Length)];
            an.Play(clip.name);
            return clip;
        }
    }
}
