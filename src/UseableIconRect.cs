using UnityEngine;

public partial class Useable
{
    /// <summary>
    /// Places the use icon on screen over the object; false when the object is behind the camera.
    /// The icon grows from minSize at Radius to maxSize next to the player.
    /// </summary>
    bool TryGetRectByPosition(Vector3 pos, float dist, out Rect r)
    {
        r = new Rect();
        Camera cam = Camera.main;
        if (!cam)
            return false;
        Vector3 screen = cam.WorldToScreenPoint(pos);
        if (screen.z <= 0)
            return false;
        float size = Mathf.Lerp(maxSize, minSize, dist / Radius);
        // GUI rects count y from the top of the screen, screen points from the bottom.
        r = new Rect(screen.x - size / 2, Screen.height - screen.y - size / 2, size, size);
        return true;
    }
}
