using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors the 0..1 fuel of the current car; the bar keeps its last value with no car.
/// </summary>
public class RE2FuelIndicator : MonoBehaviour {
    public Scrollbar bar;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
        if (RE2Car.currentCar != null) 
            bar.value = RE2Car.currentCar.fuel;        

	}
}
