/*
 * Tracks aiming progress: while aiming is on, a value grows with frame time, and it drops to zero
 * when aiming is off. Each AutoAIM event flips aiming. On wake the axis transforms are taken from
 * the Player-tagged object and the main camera.
 */
using System.Collections;
using UnityEngine;

public class AimKeepCovered : MonoBehaviour {
           public float aimSpeed = 1;
           public float aimTime;
           float lerpValue;
           public Transform target;
           public Transform verticalAxisTForm;
           public Transform horizontalAxisTForm;
           public bool aiming;
           float yAxisRotation;
           float xAxisRotation;
           Vector3 tempV3;
           Quaternion tempQUA;
            
           void Awake() {
               horizontalAxisTForm = GameObject.FindGameObjectWithTag("Player").transform;
               verticalAxisTForm = Camera.main.transform;
               // This is removed again in OnDestroy so the static event keeps no destroyed
               // component.
               EventsAggregator.AutoAIM += ToggleAiming;
           }

           void OnDestroy() {
               EventsAggregator.AutoAIM -= ToggleAiming;
           }

    void Start () {
	}
	
	void Update () {
	    if (aiming) {
	        // With aimSpeed 1, one second of frames adds up to about 1. No cap is applied here.
	        lerpValue += aimSpeed * Time.deltaTime;
	    }
	    else {
	        lerpValue = 0;
	    }
	}
    void ToggleAiming() { aiming = !aiming; }

    bool GetTarget(out Transform transform) {
        if (Zombie.zombies != null && Zombie.zombies.Count > 0) {
           
        }
        transform = this.transform;
        return true;
    }

    IEnumerator Aiming()
    {
        lerpValue = 0;
        do {
        } while (aiming);

        yield return null;
    }
}
