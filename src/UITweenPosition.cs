/*
 * Slides the RectTransform back and forth between zero and a third of its width, rightward if left
 * is set, overwriting the inspector's from and to at Start.
 */
using UnityEngine;

public class UITweenPosition : MonoBehaviour {

	public bool left;

	public Vector2 from;
	public Vector2 to;

	RectTransform rtform;

	float width;

	// Use this for initialization
	void Start () {
		rtform = GetComponent<RectTransform> ();
		width = rtform.rect.width;
		from = new Vector2 (0, 0);
		to = new Vector2 (width / 3, 0) * (left ? 1 : -1);
	}

	float t;

	// Update is called once per frame
	void Update () {
		t = Mathf.PingPong (Time.timeSinceLevelLoad, 1);


		rtform.anchoredPosition = Vector2.Lerp (from, to, t);

	}
}
