/*
 * Shows the current InputManager.aim value in this object's Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireButtonTextDebugger : MonoBehaviour
{
    Text lbl;

    void Start ()
    {
        lbl = gameObject.GetComponent<Text>();
    }
	
	void Update ()
    {
        lbl.text = InputManager.aim.ToString();
    }
}
