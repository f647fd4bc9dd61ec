/*
 * Each frame, replaces local rotation with the starting rotation plus a random spin about Y, and
 * scale with the starting scale times random factors.
 */
using UnityEngine;

public class Muzzle : MonoBehaviour {

	Vector3		baseRotation;
	Vector3		baseScale;
	Vector3		forward = new Vector3(1,0,0);
	Vector3		turn = new Vector3(0,1,0);

	// Use this for initialization
	void Start () {
		baseScale = transform.localScale;
		baseRotation = transform.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localRotation = GetRandomRotation();
		Vector3 scale = new Vector3 (baseScale.x, baseScale.y, baseScale.z);
		scale.Scale(GetRandomScale ());
		transform.localScale = scale;
	}

	Quaternion GetRandomRotation(){ 
		float rotation = Random.Range (-360, 360);
		Vector3 vector = baseRotation + (turn * rotation);
		return Quaternion.Euler (vector);
	}

	Vector3 GetRandomScale(){ 
		float x = Random.Range (0.9f, 1.1f);
		float z = Random.Range (0.9f, 1.1f);
		// Yields (x+z, x, x), so X ends 1.8 to 2.2 times its base scale while Y and Z stay within
		// 0.9 to 1.1.
		return (Vector3.one * x) + (forward * z);
	}
}
