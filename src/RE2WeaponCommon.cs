/*
 * Component with empty Start and Update, so it has no behaviour.
 */
using UnityEngine;

public class RE2WeaponCommon : MonoBehaviour {

    void Start()
    {
 
    }

    void Update()
    {
  
    }
}
