/*
 * Holds the image, toggle and label that RE2UIProgressPanel fills for one element entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class RE2UIElement : MonoBehaviour {
    public Image img;
    public Toggle toggler;
    public Text text;
}
