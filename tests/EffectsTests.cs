/*
 * Drives the level's effect components through the test host: the laser and its end marker, post
 * effects switched by pause state, flames that flicker in real time, movement noise, muzzle
 * flashes, UI tweens, self-destructing particles, a banner that lifts the touch controls, and the
 * debugger's output switches. Each test either loads the level through Level, or builds its own
 * node tree with Scenes.Node and wakes it with Scenes.Wake. It then checks state after Host.Step
 * or Host.RunSeconds. The banner test restores the static switches it changes in a finally block,
 * so its later half and other tests start from defaults.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// Loads the level and steps one frame before returning the GUI canvas, which callers use as
    /// the parent for HUD effects.
    /// </summary>
    static GameObject Level()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.Step();
        return Scenes.GuiCanvas;
    }

    /// <summary>
    /// Creates a named child with a RectTransform and an Image and returns the Image; used for
    /// flame frames and the noise overlays.
    /// </summary>
    static Image Img(string name, Transform parent) { return Scenes.Node(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>(); }

    [Fact]
    public void TheLaserEndsWhereTheCameraAims()
    {
        Level();
        Transform cam = Camera.main.transform;
        // A laser created while no object tagged LaserPoint exists must run two frames without
        // throwing, which the empty exception list below confirms.
        Scenes.Node("Bare", cam.Find("Hands"), typeof(LineRenderer), typeof(Laser));   // no marker yet
        Host.Step(2);
        Assert.Empty(Host.Exceptions);
        // The marker is tagged and woken before the second laser is made, so that laser can find
        // it.
        GameObject point = Scenes.Node("Point");
        point.tag = "LaserPoint";
        Scenes.Wake(point);
        // The last assertion expects the marker's local scale x to be 0.01 under this camera
        // distance setting.
        CameraRotate.Instanse.distanse = 10;
        LineRenderer line = Scenes.Node("Laser", cam.Find("Hands"), typeof(LineRenderer), typeof(Laser)).GetComponent<LineRenderer>();
        WeaponTests.Target(new Vector3(0, 1.6f, 4));   // not on the laser's layers: passed
        // The farther target is moved onto the enemy layer, so the ray stops on it; its near face
        // at z 7.5 gives the hit point below.
        WeaponTests.Target(new Vector3(0, 1.6f, 8)).gameObject.layer = Scenes.EnemyLayer;
        Host.Step(2);
        Vector3 hit = new Vector3(0, 1.6f, 7.5f);
        // The marker sits 1% of the way from the hit back toward the camera; with the camera at z
        // 0, that is 7.5 * 0.99 = 7.425 along z.
        Assert.True(Vector3.Distance(hit + (cam.position - hit) * 0.01f, point.transform.position) < 0.001f);
        // The line runs from the laser's own position to the marker.
        Assert.Equal(point.transform.position, line.GetPosition(1));
        Assert.Equal(line.transform.position, line.GetPosition(0));
        Assert.Equal(0.01f, point.transform.localScale.x, 5);   // follows the camera distance setting
    }

    [Fact]
    public void BlurShowsOutsidePlayFlamesFlickerInRealTimeAndMovingMakesNoise()
    {
        Transform gui = Level().transform;
        // The node carries two Light components, handed to BlurController as its bloom and blur
        // components; the test reads only their enabled flags.
        GameObject fx = Scenes.Node("Fx", null, typeof(Light), typeof(Light), typeof(BlurController));
        Light[] post = fx.GetComponents<Light>();
        BlurController blur = fx.GetComponent<BlurController>();
        blur.bloomComponent = post[0];
        blur.blurComponent = post[1];
        // Bloom starts disabled, so finding it enabled after two frames shows that the controller
        // switched it on.
        post[0].enabled = false;
        fire flames = Scenes.Node("Flames", gui, typeof(RectTransform), typeof(fire)).GetComponent<fire>();
        flames.fires = new[] { Img("Flame0", flames.transform), Img("Flame1", flames.transform) };
        flames.isFire = true;
        Noiser noiser = Scenes.Node("Noise", gui, typeof(RectTransform), typeof(Noiser)).GetComponent<Noiser>();
        noiser.noise = Img("NoiseImage", gui);
        noiser.ripple = Img("Ripple", gui);
        // The noise follows the player's transform, which moves once the Vertical axis is held
        // later in the test.
        noiser.refTransform = PlayerHealth.Instance.transform;
        Scenes.Wake(fx);
        Host.Step(2);
        Assert.True(post[0].enabled && post[1].enabled);   // bloom on a desktop; blur untouched while in play
        // An Escape press pauses at once (time scale 0), and blur comes on at the next frame.
        Program.Run("key Escape down");
        Assert.Equal(0f, Time.timeScale);
        Host.Step();
        Assert.True(post[1].enabled);
        // Blur is turned off by hand during the same pause to see whether the controller sets it
        // again on the next frame.
        post[1].enabled = false;
        Host.Step();
        Assert.False(post[1].enabled);   // switched only as the state changes
        // Time is stopped, yet after 0.2 s exactly one of the two flame images is shown, so the
        // flicker runs on real time.
        Host.RunSeconds(0.2f);
        bool first = flames.fires[0].gameObject.activeSelf;
        Assert.NotEqual(first, flames.fires[1].gameObject.activeSelf);
        // After eleven more frames the first flame shows the other state.
        Host.Step(11);
        Assert.NotEqual(first, flames.fires[0].gameObject.activeSelf);
        // With the flames switched off, Escape is released and pressed again to resume. The
        // assertions then require time scale 1, blur off and every flame hidden.
        flames.isFire = false;
        Program.Run("key Escape up");
        Program.Run("key Escape down");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(!post[1].enabled && !flames.fires.Any(f => f.gameObject.activeSelf));

        // Holding forward for 0.6 s brings both overlays to alpha 0.3.
        Input.SetAxis("Vertical", 1);
        Host.RunSeconds(0.6f);
        Assert.Equal(0.3f, noiser.noise.fadeColor.a, 0.01f);
        Assert.Equal(0.3f, noiser.ripple.fadeColor.a, 0.01f);
        // Releasing the axis for 0.3 s fades the noise back to 0.
        Input.SetAxis("Vertical", 0);
        Host.RunSeconds(0.3f);
        Assert.Equal(0f, noiser.noise.fadeColor.a, 3);
    }

    [Fact]
    public void FlashesTweensAndSelfDestructingEffectsBehaveAsWritten()
    {
        // Everything is built under one root without loading a scene, and the root is woken once.
        Scenes.Register();
        GameObject root = Scenes.Node("Root");
        // Quick keeps default particle settings and must be gone within the first half second plus
        // one frame.
        GameObject quick = Scenes.Node("Quick", root.transform, typeof(ParticleSystem), typeof(WFX_AutoDestructShuriken));
        GameObject timed = Scenes.Node("Timed", root.transform, typeof(ParticleSystem), typeof(WFX_AutoDestructShuriken));
        // Timed takes its life from the particle system's 1 s duration: it is still alive at 0.5 s
        // and gone by 1.1 s.
        timed.GetComponent<ParticleSystem>().duration = 1;
        timed.GetComponent<WFX_AutoDestructShuriken>().useDurationFromParticleSystem = true;
        GameObject pooled = Scenes.Node("Pooled", root.transform, typeof(ParticleSystem), typeof(WFX_AutoDestructShuriken));
        // Pooled only deactivates. It is reactivated at 0.5 s and must switch itself off again by
        // 1.1 s.
        pooled.GetComponent<WFX_AutoDestructShuriken>().OnlyDeactivate = true;
        Scenes.Node("Wall", root.transform).AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 5);
        Bullet hits = Scenes.Node("Hits", root.transform, typeof(Bullet)).GetComponent<Bullet>();
        Bullet misses = Scenes.Node("Misses", root.transform, typeof(Bullet)).GetComponent<Bullet>();
        // Misses is turned away from the wall at z 5, so it lives out its full 1 s lifetime.
        misses.transform.rotation = Quaternion.Euler(0, 180, 0);
        hits.speedBullet = misses.speedBullet = 10;
        hits.lifeTime = misses.lifeTime = 1;
        // The tween moves by a third of the 300 width: 300 / 3 = 100 to the left at the end, so
        // -50 half way, with y kept at 0.
        RectTransform tween = (RectTransform)Scenes.Node("Tween", root.transform, typeof(RectTransform), typeof(UITweenPosition)).transform;
        tween.sizeDelta = new Vector2(300, 50);
        RE2UIElementGame rising = Scenes.Node("Rising", root.transform, typeof(RectTransform), typeof(RE2UIElementGame)).GetComponent<RE2UIElementGame>();
        // The curve stays flat at 1. By 1.1 s the element must have risen at least Screen.height /
        // 1.6 and deactivated itself.
        rising.curve = AnimationCurve.Linear(0, 1, 1, 1);
        GameObject fitted = Scenes.Node("Fitted", root.transform, typeof(RectTransform), typeof(Image), typeof(AspectRatioFitter));
        // The sprite is 200 by 100, so the helper gives the fitter a ratio of 200 / 100 = 2.
        fitted.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), Vector2.zero);
        fitted.AddComponent<AspectRatioHelper>();
        // Muzzle rescales this flash every frame from the base scale (1, 2, 1) set below.
        Transform flash = Scenes.Node("Flash", root.transform, typeof(Muzzle)).transform;
        flash.localScale = new Vector3(1, 2, 1);
        Scenes.Wake(root);
        Assert.Equal(2f, fitted.GetComponent<AspectRatioFitter>().aspectRatio);

        Host.RunSeconds(0.5f);
        // Unity's bool conversion is false for a destroyed object, so this checks that the bullet
        // was destroyed.
        Assert.False(hits);   // within 2.5 of the wall
        Assert.Contains("Hit: Wall", Host.Log);
        Assert.Equal(-50f, tween.anchoredPosition.x, 2);   // a third of the width, half way
        Assert.Equal(0f, tween.anchoredPosition.y, 2);
        Host.Step();
        Vector3 k = flash.localScale;   // from the base each frame: x, y and z by one factor, x by a second one too
        // For example, a factor of 1.05 gives z 1.05 and y 2.1, and x is z plus a second factor
        // between 0.9 and 1.1.
        Assert.InRange(k.z, 0.9f, 1.1f);
        Assert.Equal(2 * k.z, k.y, 4);
        Assert.InRange(k.x - k.z, 0.9f, 1.1f);
        Assert.False(quick);
        Assert.True(pooled && !pooled.activeSelf);   // only switched off, to be used again
        pooled.SetActive(true);
        Assert.True(timed && misses);
        Host.RunSeconds(0.6f);
        Assert.False(timed || misses);
        Assert.True(pooled && !pooled.activeSelf);
        Assert.True(rising.transform.localPosition.y >= Screen.height / 1.6f);
        Assert.False(rising.gameObject.activeSelf);
    }

    [Fact]
    public void ABannerRaisesTheControlsOnceAndDebugOutputFollowsItsSwitches()
    {
        Application.isMobilePlatform = true;   // touch controls: the layout a banner covers
        // The finally block restores the platform, banner and mouse switches, even when an
        // assertion fails.
        try
        {
            Level();
            RectTransform controls = (RectTransform)GUICTRL.Instance.game.controlButtons.transform;
            Joystick stick = Scenes.Hud("MoveJoystick").GetComponent<Joystick>();
            // The baseline control offset and joystick centre are read before the banner flag is
            // set.
            float bottom = controls.offsetMin.y;
            Vector2 center = stick.Center;
            AMConfigsParser.AMBuildParamsInside.hasBanner = true;
            // A Mouse X value of 0.5 shows up as "(0.5, 0.0)" on the fire button text after three
            // frames.
            Input.SetAxis("Mouse X", 0.5f);
            Host.Step(3);
            // The banner raises the controls by 16% of the screen height; for example, 160 pixels
            // on a 1000-pixel-high screen.
            Assert.Equal(bottom + Screen.height * 0.16f, controls.offsetMin.y, 3);
            Assert.True(stick.Center.y > center.y);
            Assert.Equal("(0.5, 0.0)", Scenes.Hud("FireButtonText").GetComponent<Text>().text);
        }
        finally
        {
            AMConfigsParser.AMBuildParamsInside.hasBanner = false;
            Application.isMobilePlatform = false;
            InputManager.useMouse = true;
        }

        GameObject tools = Scenes.Node("DebugTools", null, typeof(TestEventSender), typeof(TestEventListener));
        Scenes.Wake(tools);
        // RequireReceiver makes a missing SendEvent handler an error, so each send also checks
        // that the node handles the message.
        tools.SendMessage("SendEvent", null, SendMessageOptions.RequireReceiver);
        Assert.DoesNotContain("TestEvent Fired", Host.Log);   // the Debugger made on demand keeps quiet
        Debugger debugger = Scenes.Node("Debugger", null, typeof(Debugger)).GetComponent<Debugger>();
        Scenes.Wake(debugger.gameObject);
        tools.SendMessage("SendEvent", null, SendMessageOptions.RequireReceiver);
        Assert.Contains("TestEvent Fired", Host.Log);
        // With the listener disabled, the send leaves only the sender's single log line.
        tools.GetComponent<TestEventListener>().enabled = false;
        Host.Log.Clear();
        tools.SendMessage("SendEvent", null, SendMessageOptions.RequireReceiver);
        Assert.Equal(new[] { "Ono proizoshlo!!1" }, Host.Log);
        // A line drawn while debugLine is on is recorded. The one drawn after switching it off is
        // not, so the last recorded line still ends at Vector3.up.
        Debugger.Inst.Line(Vector3.zero, Vector3.up);
        debugger.debugLine = false;
        Debugger.Inst.Line(Vector3.zero, Vector3.right, Color.red);
        Assert.Equal(Vector3.up, Debug.Lines.Last().Value);
    }
}
