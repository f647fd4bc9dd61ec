/*
 * A clickable image that sets the static pressed flag briefly on click, and hides itself while
 * RE2Car.currentCar is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadButton : MonoBehaviour {
    public static bool pressed;
    Image _img;
    Image img {
        get {
            if (!_img)
                _img = GetComponent<Image> ();
            return _img;
        }
    }
    public void OnButtonClick () {
        pressed = true;
        // Invoke looks up UnPress by name and runs it 0.1 seconds later to clear the flag.
        Invoke ("UnPress", 0.1f);
    }
    void UnPress () {
        pressed = false;
    }
    void Update () {
        img.enabled = !RE2Car.currentCar;
    }
}
