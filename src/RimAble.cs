/*
 * Each frame, shows either a normal or a highlighted child object. The highlighted one appears
 * only while RimController targets this object and GrabController holds nothing.
 */
using UnityEngine;

public class RimAble : MonoBehaviour
{
    public GameObject common;

    public GameObject rimmed;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Both singletons are checked first, so the object stays unhighlighted until they exist.
        if (RimController.Instance && GrabController.Instance
            && RimController.Instance.currentRimable == this
            && !GrabController.Instance.currentGrabable)
        {
            EnableRim();
        }
        else
        {
            DisableRim();
        }
    }

    void EnableRim()
    {
        common.SetActive(false);
        rimmed.SetActive(true);
    }

    void DisableRim()
    {
        common.SetActive(true);
        rimmed.SetActive(false);
    }
}
