// The GUI canvas each scene holds: GUICTRL with its screens and the HUD.
using UnityEngine;

public static partial class Scenes
{
    /// Builds the canvas as an inactive root; the scene wakes it with the rest.
    public static GameObject Gui() { return Node("Canvas"); }
}
