using UnityEngine;

public class RE2CarLights : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Minimum quality removes the light object entirely.
        if (RE2QualityManager.Instance && RE2QualityManager.Instance.currentLevel == RE2QualityManager.RE2QualityLevel.minimum)
            Destroy(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
