/*
 * Turns this wheel model about local Y at twice the car's steer angle; 15 degrees of steer gives
 * 30.
 */
using UnityEngine;

public class RE2SteeringWheel : MonoBehaviour {
    public UnityStandardAssets.Vehicles.Car.CarController car;
    float maxDelta;
    float rotation;

    // Update is called once per frame
    void Update () {
        rotation = car.CurrentSteerAngle*2f;
        
        transform.localRotation = Quaternion.Euler(0, rotation, 0);
    }
}
