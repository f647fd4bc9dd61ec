using UnityEngine;
using System.Collections;

public class RE2UIElementGame : MonoBehaviour {
    float maxSpeed = 10f;
    float speed;

    public AnimationCurve curve;
    RectTransform rTform;
    
	// Use this for initialization
	void Start () {
        rTform = GetComponent<RectTransform>();
        PlayAnimation();
	}
	
	// Update is called once per frame
	void Update () {
       
	}

    public void PlayAnimation()
    {
        StartCoroutine(Anim());
    }

    /// <summary>
    /// Hides the element when the upward slide ends.
    /// </summary>
    void OnEnd() { gameObject.SetActive(false); }          

    IEnumerator Anim() {
        // Rises until it reaches height/1.6; the curve is sampled over 0..1 of that climb.
        while (rTform.localPosition.y < Screen.height/1.6f)
        {
            speed = maxSpeed*curve.Evaluate(rTform.localPosition.y/(Screen.height/1.6f));

            rTform.localPosition += Vector3.up * speed;
            yield return null;
        }

        OnEnd();
    }
}
