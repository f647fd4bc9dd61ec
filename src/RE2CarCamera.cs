/*
 * Glides the car camera from where the main camera stood at entry onto a mount point, using a
 * coroutine started by RE2Car.EnterCar.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Vehicles.Car;

public class RE2CarCamera : MonoBehaviour {
    Vector3 playerCamPosition;
    Quaternion playerCamRotation;

    public Transform mount;
    public Camera cam;

    Rigidbody camRig;

    public CarController car;

    private void Awake()
    {
        if (cam)
            camRig = cam.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update () {
        if (!car || !camRig)
            return;
    }

    public void OnEnterCar(bool fast = false)
    {
        // Camera.main's pose is captured once here and serves as the fixed start of every
        // interpolation step.
        playerCamPosition = Camera.main.transform.position;
        playerCamRotation = Camera.main.transform.rotation;

        StartCoroutine(MoveToDefaultPosition(fast));
    }

    IEnumerator MoveToDefaultPosition(bool fast = false)
    {
        // t grows by elapsed time, so the glide takes about one second. Starting at 1 makes the
        // first frame land on the mount, since Lerp clamps t at 1.
        float t = fast ? 1f : 0;
        // The loop runs until the camera itself reaches the mount.
        while (Vector3.Distance(cam.transform.position, mount.position) > 0.01f)
        {
            t += Time.deltaTime;
            cam.transform.position = Vector3.Lerp(playerCamPosition, mount.position, t);
            cam.transform.rotation = Quaternion.Lerp(playerCamRotation, mount.rotation, t);

            yield return null;
        }
    }
}
