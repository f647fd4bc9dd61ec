/*
 * Drives a car the player can enter. Entering hides the player under the car and feeds move input
 * into the CarController. Exiting places the player at the first unobstructed exit point. Fuel in
 * 0..1 drains with throttle and gates acceleration. Health under 100 sets the car alight, and
 * reaching 0 turns it into a grey wreck whose loose parts are left to physics. The static
 * currentCar marks which car holds the player, and other scripts read it for UI, audio and damage
 * routing. Entering and exiting share one 0.3 s cooldown through CheckFourUse, which a forced exit
 * bypasses.
 */
using UnityEngine;

public class RE2Car : MonoBehaviour {

    /// <summary>
    /// Set by EnterCar and cleared by ExitCar; null means the player is on foot.
    /// </summary>
    public static RE2Car currentCar;

    [HeaderAttribute("Текущий уровень топлива")]
    [RangeAttribute(0, 1)]

    public float fuel;

    /// <summary>
    /// At full throttle the tank empties in this many seconds: with 80, fuel drops by 1/80 per
    /// second.
    /// </summary>
    [HeaderAttribute("Время, за которое сгорает полный бак при постоянном газе")]
    public float fuelBurnTime = 80;

    [HeaderAttribute("Здоровье машинки")]
    [RangeAttribute(0, 1000)]
    public float health;

    float useDelay = 0.3f;

    [SpaceAttribute(20)]
    public Useable useable;

    public RE2CarCamera carCamera;
    public UnityStandardAssets.Vehicles.Car.CarController car;

    public GameObject[] outCarAssets;
    public GameObject[] carAssets;

    public GameObject mountIn;
    public GameObject[] mountOuts;

    public Transform flameMount;

    WheelCollider[] wheels;

    bool isInside;
    float lastTimeUsed;
    bool alive;
    bool inflamed;

    // Use this for initialization
    void Start () {
        // Useable
        if (!useable)
            useable = GetComponentInChildren<Useable>();

        // CarController
        if (!car)
            car = GetComponentInParent<UnityStandardAssets.Vehicles.Car.CarController>();

        // CarCamera
        if (!carCamera)
            carCamera = transform.root.GetComponentInChildren<RE2CarCamera>();

        alive = true;
        wheels = GetComponentsInChildren<WheelCollider>();

    }

    /// <summary>
    /// Exit is checked before input, so a successful exit this step skips ProcessInput. An empty
    /// car gets full handbrake, and the car check stops those calls once Die has destroyed the
    /// controller.
    /// </summary>
    void FixedUpdate()
    {
        if (isInside && InputManager.grab)
            ExitCar();

        if (isInside)
        {
            ProcessInput();
        }
        else if (car)
            car.Move(0, 0, 0, 1);
    }

    void AdjustFriction()
    {
        int v = (isInside && fuel > 0) ? 1 : 0;

        float s = v;

        foreach (var w in wheels)
        {
            WheelFrictionCurve wfc = w.forwardFriction;
            wfc.stiffness = s;
            w.forwardFriction = wfc;
        }
    }

    void ProcessInput()
    {
        // Check
        float hor = InputManager.move.x;
        float ver = InputManager.move.y;

        // The same vertical input goes to both the accel and footbrake arguments, and both become
        // zero once fuel is not positive; steering still works on an empty tank.
        car.Move(hor, (fuel > 0) ? ver : 0f, (fuel > 0) ? ver : 0f, 0);

        // Fuel burns by the absolute throttle, so reversing costs as much as driving forward.
        BurnFuel(Mathf.Abs(ver));
    }

    void BurnFuel(float accel)
    {
        // Runs from FixedUpdate, where Time.deltaTime gives the fixed step. No clamp is applied
        // here, and the fuel > 0 checks read any non-positive value as empty.
        fuel -= Time.deltaTime * accel / fuelBurnTime;
    }

    // Methods

    public void EnterCar(bool fast = false)
    {
        // CheckFourUse is evaluated even when fast is true, so a fast entry still stamps the
        // cooldown time.
        if (!CheckFourUse() && !fast) return;
        useable.enabled = false;

        // Set car visible
        foreach (var c in carAssets)
            c.SetActive(true);

        // Set car out not visible
        foreach (var v in outCarAssets)
            v.SetActive(false);

        // Enter Camera
        carCamera.OnEnterCar(fast);

        // Enter player
        isInside = true;

        // The player object is hidden and parented to the car at mountIn, so it rides along until
        // ExitCar re-enables it.
        PlayerHealth.Instance.gameObject.SetActive(false);
        PlayerHealth.Instance.transform.SetParent(transform);
        PlayerHealth.Instance.transform.position = mountIn.transform.position;
        PlayerHealth.Instance.transform.rotation = mountIn.transform.rotation;

        car.Move(0, -1, -1, 0);

        currentCar = this;
    }

    /// <summary>
    /// Succeeds only while the car is alive and more than useDelay seconds have passed since the
    /// last success, which it then records. For example, after entering at 5.0 s an exit at 5.2 s
    /// is refused, but one at 5.31 s passes.
    /// </summary>
    bool CheckFourUse()
    {
        if (!alive) return false;
        if (Time.timeSinceLevelLoad > lastTimeUsed + useDelay)
        {
            lastTimeUsed = Time.timeSinceLevelLoad;
            return true;
        }
        else return false;
    }

    public void ExitCar(bool force = false)
    {
        // A forced exit (the car dying) skips the cooldown.
        if (!CheckFourUse() && !force) return;
        useable.enabled = true;

        foreach (var c in carAssets)
            c.SetActive(false);

        foreach (var v in outCarAssets)
            v.SetActive(true);

        isInside = false;

        PlayerHealth.Instance.gameObject.SetActive(true);

        PlayerHealth.Instance.transform.SetParent(null);
        Transform mountOut = GetMountPoint();
        PlayerHealth.Instance.transform.position = mountOut.position;
        PlayerHealth.Instance.transform.rotation = mountOut.rotation;
        // Only the exit point's yaw is kept, so the player stands upright even when the car is
        // tilted.
        PlayerHealth.Instance.transform.rotation = Quaternion.Euler(0, PlayerHealth.Instance.transform.eulerAngles.y, 0);

        currentCar = null;
    }

    /// <summary>
    /// Tries mountOuts in array order and returns the first whose 2-unit sphere overlaps no
    /// collider. If every point overlaps, it throws UnityException, which propagates out of
    /// ExitCar.
    /// </summary>
    Transform GetMountPoint()
    {
        for (int i = 0; i < mountOuts.Length; i++) {
            if (Physics.CheckSphere(mountOuts[i].transform.position, 2f))
            {

            }
            else
            {
                return mountOuts[i].transform;
            }
        }
        throw new UnityException("вот это поворот");
    }
    
    /// <summary>
    /// Damage after death is ignored. For example, 150 health taking 60 leaves 90, which starts the
    /// flame but does not kill; reaching 0 clamps to 0 and calls Die.
    /// </summary>
    public void TakeDamage(float dmg) {
        if (!alive) return;
        health -= dmg;

        if (health <= 0f) {
            health =0f;
            Die();
        }
        // The flame starts only once, the first time health drops below 100, including on the
        // killing hit.
        if ((health < 100f) && !inflamed) {
            inflamed = true;
            ExplosionManager.Instance.MakeFlame(flameMount);
            // Local simulation space makes the particles move with the car. The flame child is
            // snapped onto flameMount, and the ParticleSystemDestroyer under it is removed
            // immediately.
            flameMount.GetComponentInChildren<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
            flameMount.GetChild(0).localPosition = Vector3.zero;

            DestroyImmediate(flameMount.GetComponentInChildren<UnityStandardAssets.Utility.ParticleSystemDestroyer>());
        }
    }

    /// <summary>
    /// Die has no alive guard of its own; TakeDamage's guard keeps damage from triggering it twice.
    /// </summary>
    public void Die() {
        // The driver is ejected before dying, whatever the cooldown, and loses 1000 health.
        if (currentCar == this) {
            ExitCar(true);
            PlayerHealth.Instance.currentHealth -=1000;
        }
        alive = false;
        useable.enabled = false;

        // Five explosions at random offsets around the car's position.
        for (int i = 0; i < 5; i++){
            ExplosionManager.Instance.MakeExplosion(transform.position+RE2Utility.RE2Vectors.RandomVector3(1, 0, 1));
        }

        var renderers = GetComponentsInChildren<Renderer>();
        // Reading Renderer.materials yields per-renderer material instances, so greying them
        // leaves shared material assets unchanged.
        foreach (var r in renderers)
            foreach (var m in r.materials)
                m.color = Color.grey;

        var lights = GetComponentsInChildren<Light>();
        for (int i = 0; i < lights.Length; i++)
            Destroy(lights[i]);

        // Only kinematic bodies that also carry a Collider get their collider enabled and start
        // being simulated.
        var rigs = GetComponentsInChildren<Rigidbody>();
        foreach (var r in rigs)
            if (r.isKinematic)
            {
                Collider col = r.GetComponent<Collider>();
                if (col) {
                    col.enabled = true;
                    r.isKinematic = false;
                } 
            }

        // Removing the controller, car audio and wheel objects leaves a wreck that can no longer
        // be driven.
        Destroy(GetComponent<UnityStandardAssets.Vehicles.Car.CarAudio>());
        Destroy(car);
        var wheel = GetComponentsInChildren<WheelCollider>();
        for (int i = 0; i < wheel.Length; i++)
            Destroy(wheel[i].gameObject);
    }

    /// <summary>
    /// When CurrentSpeed is above 1, an impact hits an Explosive for 10 and an enemy for 100. At
    /// lower speed, touching an RE2Fuel pickup destroys it and refills the tank to 1, so refuelling
    /// only happens when nearly stopped.
    /// </summary>
    private void OnCollisionEnter(Collision col) {
        if (car.CurrentSpeed > 1f)
        {
            Explosive e = col.transform.GetComponentInChildren<Explosive>();
            if (e) e.Hit(10f);

            RE2EnemyBase enemy = col.transform.GetComponent<RE2EnemyBase>();
            if (enemy) enemy.TakeDamage(100);
        }
        else
        {
            RE2Fuel f = col.transform.GetComponentInParent<RE2Fuel>();
            if (f) {
                Destroy(f.gameObject);
                fuel = 1f;
            }
                
        }
    }
}
