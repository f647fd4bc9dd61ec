/*
 * Pitches this transform from vertical aim input: it adds each frame's input to the angle, clamps
 * it between min and max and applies it as local Euler angles.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour
{
	public static CameraRotate Instanse;
	public float min;
	public float max;
	public float distanse;
	public float mouseRotateY = 0;
	public float rotationRateMouse;
	public Transform hands;
	Vector3 v3Rotate = Vector3.zero;
	Quaternion eulerRotation;
	public bool reload = false;

	void Awake()
	{
		Instanse = this;
	}

	void Update()
	{
		if (InputManager.aim.y != 0)
		{
			mouseRotateY = InputManager.aim.y;
			v3Rotate.x -= mouseRotateY * rotationRateMouse * Time.deltaTime;

			v3Rotate.x = Mathf.Clamp(v3Rotate.x, min, max);
			transform.localEulerAngles = v3Rotate;
		}
	}
}
