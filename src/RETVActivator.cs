/*
 * Keeps obj active only while the garage camera manager's current state is the same object as its
 * second state, checked every frame.
 */
using UnityEngine;
using RE2Utility;
public class RETVActivator : MonoBehaviour
{
    public GameObject obj;
	void Start ()
    {

    }
	
	void Update ()
    {
        if (Singleton<RE2GarageCameraManager>.Instance.currentState == Singleton<RE2GarageCameraManager>.Instance.states[1])
        {
            obj.SetActive(true);
        }
        else
        {
            obj.SetActive(false);
        }

    }
}
