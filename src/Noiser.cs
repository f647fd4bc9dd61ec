/*
 * Whenever refTransform moves, fades both images to 0.3 alpha and scrolls their textures each
 * frame; once it has stayed still for deltaNoising (0.1 s), fades them out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Noiser : MonoBehaviour {

	public Image ripple;
	public Image noise;

	public Transform refTransform;

	Vector3 lastPos;
	float deltaNoising = 0.1f;
	bool noising;
	float lastTimeNoising;

	Vector2 rippleOffset;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
		// lastPos starts at the origin, so a reference not at the origin triggers noise on the
		// first frame.
		if ( refTransform.position != lastPos){
			lastTimeNoising = Time.timeSinceLevelLoad;
			noising = true;
			lastPos = refTransform.position;
		}

		if ( noising ){
			noise.CrossFadeAlpha(0.3f, 0.1f, true);
			ripple.CrossFadeAlpha(0.3f, 0.1f, true);
			
			noise.material.mainTextureOffset = new Vector2( Random.Range(0f,1f), Random.Range(0f,1f));
			rippleOffset += new Vector2( Mathf.PerlinNoise(0f, Time.deltaTime), Mathf.PerlinNoise(Time.deltaTime, 0f));
			ripple.material.mainTextureOffset = rippleOffset;
			
			if ( Time.timeSinceLevelLoad > lastTimeNoising + deltaNoising){
				noise.CrossFadeAlpha(0, 0.1f, true);
				ripple.CrossFadeAlpha(0, 0.1f, true);
				noising =false;
			}
		}


		
	}
}
