/*
 * Drives the example level through Program commands and Host frame steps to check the use-and-grab
 * flow. Using the crate plays its CrateOpen animation, and using the brick parents it to the grab
 * mount and hides the weapon system until Fire1 throws it forward. A second test checks the
 * RimAble glow on the aimed object and the shorter distance at which UseController accepts a
 * target. Each test first calls Level, so it starts from a freshly loaded scene.
 */
using RE2WeaponSystem;
using UnityEngine;
using Xunit;

public class UseGrabTests
{
    /// <summary>
    /// Registers the scenes, loads the level and lets half a second of frames run before a test
    /// acts on it.
    /// </summary>
    static void Level()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.RunSeconds(0.5f);
    }

    /// Turns the player and its camera to look at a point (yaw on the body, pitch on the camera).
    static void LookAt(Vector3 point)
    {
        Transform cam = Camera.main.transform;
        Vector3 d = point - cam.position;
        PlayerHealth.Instance.transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0, d.z));
        // Pitch is atan2 of the height difference over the horizontal distance, converted to
        // degrees and negated because a positive x rotation tilts the camera down. A point 1 m up
        // and 1 m away horizontally gives 45°, so the camera is set to -45° and looks up.
        cam.localRotation = Quaternion.Euler(-System.MathF.Atan2(d.y, System.MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, 0, 0);
    }

    [Fact]
    public void TheIconUsesTheCrateAndPicksTheBrickWhichIsCarriedAndThrown()
    {
        Level();
        Program.Run("use Crate");
        Assert.True(GameObject.Find("Crate").GetComponent<Animation>().IsPlaying("CrateOpen"));
        Assert.Contains("Crate used.", Host.Log);

        GameObject brick = GameObject.Find("Brick");
        Program.Run("use Brick");
        // The grab is checked only after one frame has run; the brick reaches the mount's position
        // a frame after that.
        Host.Step();
        Assert.Same(brick.GetComponent<Grabable>(), GrabController.Instance.currentGrabable);
        Assert.Equal(GrabController.Instance.grabableMount, brick.transform.parent);
        Assert.False(RE2WeaponManager.instance.gameObject.activeSelf);
        Host.Step();
        Assert.Equal(GrabController.Instance.grabableMount.position, brick.transform.position);

        Host.RunSeconds(0.5f);
        Input.Hold("Fire1", true);
        // Two frames with Fire1 held are enough for the carried brick to be released and thrown.
        Host.Step(2);
        Assert.Null(GrabController.Instance.currentGrabable);
        Assert.Null(brick.transform.parent);
        Assert.False(brick.GetComponent<Rigidbody>().isKinematic);
        // Its velocity must have a component above 2 along the camera's view direction.
        Assert.True(Vector3.Dot(brick.GetComponent<Rigidbody>().velocity, Camera.main.transform.forward) > 2f);
        Assert.True(RE2WeaponManager.instance.gameObject.activeSelf);
        Assert.False(InputManager.fire);   // the releasing press does not also shoot
    }

    [Fact]
    public void TheAimedObjectGlowsWithinTwiceTheUseDistanceAndNotWhileCarrying()
    {
        Level();
        GameObject crate = GameObject.Find("Crate");
        RimAble rim = crate.GetComponent<RimAble>();
        Host.Step();
        Assert.False(rim.rimmed.activeSelf);
        LookAt(crate.transform.position);
        Host.Step(2);
        Assert.True(rim.rimmed.activeSelf && !rim.common.activeSelf);
        Host.RunSeconds(0.8f);   // past the first peak of the pulse
        float pulse = rim.rimmed.GetComponent<MeshRenderer>().material.GetFloat("_RimValue");
        // The glow strength is checked against Mathf.PingPong of the level time with period 1, to
        // three decimal places.
        Assert.Equal(Mathf.PingPong(Time.timeSinceLevelLoad, 1f), pulse, 3);

        Assert.False(UseController.CheckForUseAble());   // nearly 6 m away: it glows but cannot be used
        PlayerHealth.Instance.transform.position = new Vector3(1, 0, 3.5f);   // within 3 m of the crate and the brick
        LookAt(crate.transform.position);
        Assert.Same(crate.GetComponent<Useable>(), UseController.CheckForUseAble());
        // A fresh E press uses whatever UseController currently finds under the aim.
        Program.Run("key E down");
        Assert.True(crate.GetComponent<Animation>().IsPlaying("CrateOpen"));

        LookAt(GameObject.Find("Brick").transform.position);   // carrying hides the glow
        // E is released and pressed again so the brick pickup counts as a new press.
        Program.Run("key E up");
        Program.Run("key E down");
        Assert.NotNull(GrabController.Instance.currentGrabable);
        LookAt(crate.transform.position);
        Host.Step(2);
        Assert.False(rim.rimmed.activeSelf);
    }
}
