/*
 * Exercises the level's car: entering with the use command, swapping the HUD between on-foot and
 * in-car controls, driving with fuel burn, engine pitch, steering wheel and camera, and leaving
 * through a free door. It also covers damage flames and the explosion, hits on zombies and
 * explosives, a fuel-can refill, and the touch HUD on a phone. Most tests start from LevelCar.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class CarTests
{
    /// The campaign level past the car's 0.3 s use delay, with the load's sounds cleared.
    static RE2Car LevelCar()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.RunSeconds(0.5f);
        AudioSource.Played.Clear();
        return Object.FindObjectOfType<RE2Car>();
    }

    /// <summary>
    /// Reads a HUD scrollbar found by object name, since the car's gauges are shown as scrollbar
    /// values.
    /// </summary>
    static float Bar(string name) { return Scenes.Hud(name).GetComponent<Scrollbar>().value; }

    [Fact]
    public void UseEntersTheCarDrivingBurnsFuelAndGrabLeaves()
    {
        RE2Car car = LevelCar();
        GUIGame game = GUICTRL.Instance.game;
        CarController controller = car.car;
        Assert.False(game.controlButtons.activeSelf);   // mouse play: no touch controls on foot
        RE2CarCamera onMount = car.carCamera.mount.gameObject.AddComponent<RE2CarCamera>();   // the mover on the mount, not on the camera
        onMount.cam = car.carCamera.cam;
        onMount.mount = car.carCamera.mount;
        // Entering afterwards uses this replacement, so the later camera check tests a mover
        // placed on the mount.
        car.carCamera = onMount;
        Program.Run("use Car");
        Host.Step(2);
        Assert.Same(car, RE2Car.currentCar);
        Assert.False(PlayerHealth.Instance.gameObject.activeSelf);
        Assert.Contains(AudioSource.Played, c => c.name == "doorClosed");
        Assert.Equal(0.5f, Bar("FuelIndicator"));
        // Undamaged, the car's health gauge reads 0.3.
        Assert.Equal(0.3f, Bar("CarHealthIndicator"), 4);
        Assert.False(Scenes.Hud("ReloadButton").GetComponent<Image>().enabled);
        Assert.False(game.weaponChooseButton.activeSelf);

        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 0.2f);
        Host.RunSeconds(1);
        Assert.True(car.transform.position.z > 13f);
        Assert.Equal(0.5f - 1f / 80, car.fuel, 0.0005f);   // a second of full throttle, give or take a frame
        Assert.Equal(car.fuel, Bar("FuelIndicator"));
        AudioSource motor = car.GetComponentsInChildren<AudioSource>().Single(a => a.clip.name == "motorLoop");
        Assert.True(motor.loop);
        // Pitch runs from 0.5 at rest to 1.3 at top speed, so at half of MaxSpeed it is 0.9.
        Assert.Equal(Mathf.Lerp(0.5f, 1.3f, controller.CurrentSpeed / controller.MaxSpeed), motor.pitch, 4);
        Assert.Equal(controller.CurrentSteerAngle * 2, car.GetComponentInChildren<RE2SteeringWheel>().transform.localEulerAngles.y, 3);
        Assert.True(Vector3.Distance(Camera.main.transform.position, car.carCamera.mount.position) < 0.01f);   // the car's camera

        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        AudioSource.Played.Clear();
        // With that exit covered, leaving has to put the driver at mountOuts[0] instead, within
        // 0.5 units.
        new GameObject("Blocker").AddComponent<BoxCollider>().transform.position = car.mountOuts[1].transform.position;   // the right door is blocked
        // A press and release of E leaves the car at once, with no frame stepped.
        Program.Run("key E down");
        Program.Run("key E up");
        Assert.Null(RE2Car.currentCar);
        Assert.True(PlayerHealth.Instance.gameObject.activeSelf);
        Assert.True(Vector3.Distance(PlayerHealth.Instance.transform.position, car.mountOuts[0].transform.position) < 0.5f);
        Assert.Contains(AudioSource.Played, c => c.name == "doorClosed");
        // The on-foot HUD comes back: no fuel gauge, no touch controls in mouse play, and the
        // weapon chooser shown again.
        Assert.False(Scenes.Hud("FuelIndicator").activeSelf);
        Assert.False(game.controlButtons.activeSelf);
        Assert.True(game.weaponChooseButton.activeSelf);
    }

    [Fact]
    public void DamageLightsOneFlameUnder100AndAtZeroTheCarExplodesThrowingTheDriverOutHurt()
    {
        RE2Car car = LevelCar();
        Program.Run("use Car");
        Host.Step();   // within the use delay: the dying car still lets the driver out
        // From 300, 200 damage leaves 100, which is not below 100, so no flame is lit yet.
        car.TakeDamage(200);
        Assert.Equal(0, car.flameMount.childCount);
        car.TakeDamage(20);
        car.TakeDamage(20);
        // Two hits of 20 bring health to 60, and only one flame is lit, not one per hit.
        Transform flame = Assert.Single(car.flameMount.Cast<Transform>());
        Assert.Null(flame.GetComponent<UnityStandardAssets.Utility.ParticleSystemDestroyer>());
        Assert.Equal(Vector3.zero, flame.localPosition);

        int blasts = Object.FindObjectsOfType<WFX_AutoDestructShuriken>().Length;
        // 60 minus 100 would be -40, but health stops at 0 and the car explodes.
        car.TakeDamage(100);
        Host.Step(2);
        Assert.Equal(0, car.health);
        // The explosion adds five auto-destruct effects to those already in the scene.
        Assert.Equal(blasts + 5, Object.FindObjectsOfType<WFX_AutoDestructShuriken>().Length);
        Assert.Null(RE2Car.currentCar);
        Assert.True(PlayerHealth.Instance.gameObject.activeSelf);
        Assert.True(Vector3.Distance(PlayerHealth.Instance.transform.position, car.mountOuts[0].transform.position) < 0.5f);
        Assert.False(PlayerHealth.Instance.Alive);
        // The wreck keeps no wheel colliders or lights and can no longer be used.
        Assert.Empty(car.GetComponentsInChildren<WheelCollider>());
        Assert.Empty(car.GetComponentsInChildren<Light>());
        Assert.False(car.useable.enabled);
        Host.RunSeconds(1);
        // Calling EnterCar directly on the wreck neither seats the driver nor throws.
        car.EnterCar();
        Assert.Null(RE2Car.currentCar);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AtSpeedTheCarHurtsZombiesAndExplosivesAndAtRestTakesAFuelCan()
    {
        RE2Car car = LevelCar();
        Program.Run("use Car");
        Input.SetAxis("Vertical", 1);
        Host.RunSeconds(1);
        // The zombie appears 5 units ahead along z, the direction the car has been driving at full
        // throttle.
        GameObject zombie = Object.Instantiate(Scenes.EnemyPrefab, car.transform.position + new Vector3(0, 0, 5), Quaternion.identity);
        Explosive barrel = GameObject.Find("Barrel").GetComponent<Explosive>();
        Host.RunSeconds(1);
        Input.SetAxis("Vertical", 0);
        // With the throttle off for a second, the car comes to a stop after the hits.
        Host.RunSeconds(1);
        Assert.False(zombie.GetComponent<RE2EnemyBase>().Alive);
        Assert.Equal(0, barrel.health);
        // The impacts cost the car some of its starting 300 health.
        Assert.True(car.health < 300);
        Assert.Equal(0, car.car.CurrentSpeed);

        GameObject can = GameObject.Find("FuelCan");
        // Dropped 2.5 units above the stopped car, the can is taken within a second and fills the
        // tank to 1 from below 0.5.
        can.transform.position = car.transform.position + new Vector3(0, 2.5f, 0);
        Host.RunSeconds(1);
        Assert.False(can);
        Assert.Equal(1f, car.fuel);
    }

    [Fact]
    public void OnFootTheCarHudGivesBackOnlyWhatTheGameHudShows()
    {
        // A phone (touch controls), the legacy weapon buttons, and minimum quality (no car lights).
        Application.isMobilePlatform = true;
        // These statics outlive the test, so the finally block restores them.
        Scenes.LegacyLevel = true;
        try
        {
            Scenes.Register();
            Host.LoadScene(Scenes.Level);
            // Set before any frame runs, so the car never gets its lights.
            RE2QualityManager.Instance.currentLevel = RE2QualityManager.RE2QualityLevel.minimum;
            Host.RunSeconds(0.5f);
            GUIGame game = GUICTRL.Instance.game;
            RE2Car car = Object.FindObjectOfType<RE2Car>();
            Assert.Null(car.GetComponentInChildren<RE2CarLights>());
            Assert.True(game.controlButtons.activeSelf && game.weaponButtons.activeSelf);
            // The legacy weapon buttons take the place of the weapon chooser.
            Assert.False(game.weaponChooseButton.activeSelf);
            Program.Run("use Car");
            Host.Step();
            Assert.False(game.controlButtons.activeSelf);
        }
        finally
        {
            Application.isMobilePlatform = false;
            Scenes.LegacyLevel = false;
            // The input mode is reset too, so later tests play with the mouse again.
            InputManager.useMouse = true;
        }
    }
}
