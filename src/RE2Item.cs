/*
 * Component with a single public flag marking whether this item is available.
 */
using UnityEngine;
using UnityEngine.UI;
public class RE2Item : MonoBehaviour {
    public bool available;
}
