// Stand-in for the vehicle package (UnityStandardAssets.Vehicles.Car): a car controller that drives its
// object from steering/throttle/brake input (no wheel simulation), and the package's engine-sound
// component (the game plays its own motor sound in RE2CarAudio).
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        public float topSpeed = 25f;            // units per second
        public float reverseSpeed = 7f;
        public float acceleration = 8f;         // per second², at full throttle
        public float brakeDeceleration = 20f;
        public float handbrakeDeceleration = 30f;
        public float rollingDeceleration = 1.5f; // with no input at all
        public float maxSteerAngle = 25f;       // degrees, at full steering
        public float wheelBase = 2.6f;

        float speed;   // signed, along the car's flat forward
        Rigidbody body;

        /// <summary>Speed as of the last Move, in the units of MaxSpeed.</summary>
        public float CurrentSpeed { get { return Mathf.Abs(speed); } }
        public float MaxSpeed { get { return topSpeed; } }
        public float CurrentSteerAngle { get; private set; }

        /// <summary>
        /// One physics step of driving (called from FixedUpdate). steering -1..1; accel 0..1 drives
        /// forward; footbrake -1..0 brakes, and reverses once the car stands; handbrake 0..1 brakes only.
        /// Moves the Rigidbody by velocity when there is a non-kinematic one, else the transform.
        /// </summary>
        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            steering = Mathf.Clamp(steering, -1f, 1f);
            accel = Mathf.Clamp01(accel);
            float brake = -Mathf.Clamp(footbrake, -1f, 0f);
            handbrake = Mathf.Clamp01(handbrake);
            float dt = Time.fixedDeltaTime;

            if (!body) body = GetComponent<Rigidbody>();
            bool physical = body && !body.isKinematic;
            Vector3 flat = FlatForward();
            if (physical) { Vector3 v = body.velocity; speed = v.x * flat.x + v.z * flat.z; } // what physics left of it (hits, slopes)

            CurrentSteerAngle = steering * maxSteerAngle;

            if (accel > 0f)
                speed = speed < 0f ? Toward(speed, 0f, brakeDeceleration * accel * dt)
                                   : System.MathF.Min(topSpeed, speed + acceleration * accel * dt);
            if (brake > 0f)
                speed = speed > 0f ? Toward(speed, 0f, brakeDeceleration * brake * dt)
                                   : System.MathF.Max(-reverseSpeed, speed - acceleration * brake * dt);
            if (handbrake > 0f)
                speed = Toward(speed, 0f, handbrakeDeceleration * handbrake * dt);
            if (accel == 0f && brake == 0f && handbrake == 0f)
                speed = Toward(speed, 0f, rollingDeceleration * dt);

            // Bicycle model: yaw rate = speed * tan(steer angle) / wheel base.
            float yaw = speed * System.MathF.Tan(CurrentSteerAngle * System.MathF.PI / 180f) / wheelBase * (180f / System.MathF.PI) * dt;
            if (yaw != 0f)
            {
                transform.rotation = transform.rotation * Quaternion.Euler(0f, yaw, 0f);
                flat = FlatForward();
            }

            if (physical)
                body.velocity = flat * speed + Vector3.up * body.velocity.y;
            else
                transform.position = transform.position + flat * (speed * dt);
        }

        Vector3 FlatForward()
        {
            Vector3 f = transform.forward;
            f.y = 0f;
            return f.sqrMagnitude > 1e-8f ? f.normalized : Vector3.forward;
        }

        static float Toward(float v, float target, float maxDelta) { return Mathf.MoveTowards(v, target, maxDelta); }
    }

    /// <summary>The package's engine sound; here it holds nothing (RE2CarAudio makes the car's sound).</summary>
    public class CarAudio : MonoBehaviour
    {
    }
}
