/*
 * Plays car sounds: a door clip each time RE2Car.currentCar switches between null and set, a
 * looping motor whose pitch follows speed, and a random crash clip on every collision.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

[RequireComponent(typeof(RE2Car))]
public class RE2CarAudio : MonoBehaviour {
    public AudioClip motorLoop;
    public AudioClip doorClosed;
    public AudioClip[] crashes;

    AudioSource motorSource;

    RE2Car car;


    bool inCar;

    // Use this for initialization
    void Start () {
        car = GetComponent<RE2Car>();
    }

    // Update is called once per frame
    void Update () {
        // This reads the static currentCar rather than this car, so every RE2CarAudio plays the
        // door clip when the player enters or leaves any car.
        if (RE2Car.currentCar == null)
        {
            if (inCar)
            {
                inCar = false;
                OnExit();
            }
        }
        else
        {
            if (!inCar)
            {
                inCar = true;
                OnEnter();
            }
        }

        MotorLoop(car.car.CurrentSpeed, car.car.MaxSpeed);
    }

    void OnEnter()
    {
        SoundManager.PlayClip(doorClosed, transform.position, volume: 0.9f, maxRadius: 500);
    }

    void OnExit()
    {
        SoundManager.PlayClip(doorClosed, transform.position, volume: 0.9f, maxRadius: 500);
    }

    void MotorLoop(float motorSpeed, float maxMotorSpeed)
    {
        // The looping source is created on first use and parented to the car so it travels with
        // it.
        if (!motorSource)
        {
            motorSource = SoundManager.MakeAudioSource(motorLoop, transform.position, maxRadius: 500);
            motorSource.loop = true;
            motorSource.transform.parent = transform;
        }

        // Pitch runs from 0.5 at rest to 1.3 at MaxSpeed; half of max gives 0.9, and Mathf.Lerp
        // clamps, so overspeed stays at 1.3.
        float lerp = motorSpeed / maxMotorSpeed;
        float pitch = Mathf.Lerp(0.5f, 1.3f, lerp);

        motorSource.pitch = pitch;
    }

    void OnCollisionEnter() {
        AudioSource a;
        SoundManager.PlayRandomClip(crashes, transform.position, out a);
    }
}
