/*
 * Has empty Start and Update methods and adds no behaviour.
 */
using UnityEngine;

public class SwipeTextLabel : MonoBehaviour
{
    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
