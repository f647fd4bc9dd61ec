/*
 * Draws a clickable icon for the object in OnGUI while the player is alive and within Radius, the
 * game is unpaused and the object is not hidden. A click calls OnIconClick, which subclasses may
 * override. The default calls OnUse, which fires onUse and, when HideWhenUsed is set, hides the
 * icon for good.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class Useable : MonoBehaviour
{
    bool hidden = false;
    float minSize;
    float maxSize;

    public Texture2D iconMobile;
    public Texture2D iconStandalone;
    /// <summary>
    /// Mobile platforms get iconMobile, and all others get iconStandalone.
    /// </summary>
    public Texture2D Icon
    {
        get
        {
            if (Application.isMobilePlatform)
                return iconMobile;
            return iconStandalone;
        }
    }

    public float Radius = 15.0f;

    public bool HideWhenUsed = false;
    public UnityEvent onUse = new UnityEvent();

    void Awake()
    {
        // The icon size bounds are 5% and 15% of the screen height, read once in Awake.
        minSize = Screen.height * 0.05f;
        maxSize = Screen.height * 0.15f;
    }

    void OnGUI()
    {
        if (!hidden
            && PlayerHealth.Instance
            && PlayerHealth.Instance.Alive
            && Time.timeScale > 0.0f)
        {
            var dist = Vector3.Distance(PlayerHealth.Instance.transform.position, transform.position);
            Rect r;
            if (dist < Radius && TryGetRectByPosition(transform.position, dist, out r))
            {
                if (GUI.Button(r, Icon, new GUIStyle()))
                {
                    OnIconClick();
                }
            }
        }
    }

    public virtual void OnIconClick()
    {
        OnUse();
    }

    public void OnUse()
    {
        onUse.Invoke();

        if (HideWhenUsed)
        {
            hidden = true;
        }
    }
}
