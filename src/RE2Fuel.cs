using UnityEngine;

/// <summary>
/// Marker component: the car finds it through GetComponentInParent to recognise a fuel pickup.
/// </summary>
public class RE2Fuel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
