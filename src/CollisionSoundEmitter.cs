/*
 * Plays a random clip from clips at this position on any collision, unless sound volume is zero or
 * the level loaded under a second ago.
 */
using System;
using UnityEngine;

public class CollisionSoundEmitter : MonoBehaviour
{
    public AudioClip[] clips;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    void OnCollisionEnter()
    {
        if (GlobalSettings.SoundVolume > 0 && Time.timeSinceLevelLoad > 1.0f)
        {
            SoundManager.PlayClip(clips[UnityEngine.Random.Range(0, clips.Length)], transform.position, 1, maxRadius: 500);
        }
        
    }
}
