/*
 * While isFire is set, alternates the first two images every delay seconds; otherwise hides every
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class fire : MonoBehaviour {

	public bool isFire;
	public Image[] fires;

	bool swtichSides;

	float[] scales;

	float time;
	public float delay = 0.2f;

	// Use this for initialization
	void Start () {
	}

	void Swtich(){ 
		// Real time since startup keeps the flicker running even when Time.timeScale is zero.
		if (Time.realtimeSinceStartup > time + delay){ 
			time = Time.realtimeSinceStartup;
			fires[0].gameObject.SetActive(swtichSides);
			fires[1].gameObject.SetActive(!swtichSides);
			swtichSides = !swtichSides;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( isFire){ 
			Swtich();
		}
		else{ 
			for ( int i =0; i < fires.Length; i++){ 
				fires[i].gameObject.SetActive(false);
			}
		}
	}
}
