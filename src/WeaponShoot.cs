/*
 * Drives one player weapon. Each frame it reads fire, melee and reload input and runs a Shoot
 * coroutine that raycasts from the main camera and applies distance-scaled damage. Magazine and
 * reserve counts are kept through properties that report every change to WeaponCotroller. When
 * AmmoChoose.Instance is missing it drives AmmoChooseLegacy animations, otherwise it sets bools on
 * animHands. The fire and reload flags are the shared state that keeps shooting, melee and
 * reloading apart, and oneBulletReloading weapons reload shell by shell through their own
 * coroutine. On player death the weapon detaches and becomes a physics body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponShoot : MonoBehaviour
{
    private const float WEAPON_VOLUME = 1.0f;
    /// <summary>
    /// This index is passed to WeaponCotroller with every ammo change.
    /// </summary>
    [Range(0, 5)]
    public int id;
    public bool isMeleeWeaponOnly;
    public bool oneBulletReloading;
    public bool meleeAttack;
    public float shootRange = 50;
    public float speedShooting = 1;
    public Animator animHands;
    public Animator animWeapon;
    public AnimationClip speedShootingRef;
    public AnimationClip meleeAttackRef;
    /// <summary>
    /// countBullets is the magazine and allBullets the reserve; Awake snapshots both before
    /// anything changes them.
    /// </summary>
    public int countBullets = 10;
    public int allBullets = 200;
    public bool infintyAmmo;
    public int damage = 10;
    public LayerMask layerEnemy;

    public GameObject muzzle;

    public GameObject impactZombie;
    public GameObject impactMetal;
    public GameObject impactOther;
    public AudioSource playerAudioSource;
    public AudioClip[] shootSounds;
    public AudioClip[] reloadSounds;
    public AudioClip[] endReloadSounds;
    public AudioClip[] sufferZombieSounds;

    private Transform cameraMain;
    /// <summary>
    /// Cooldown in seconds, counted down in Update. A shot or swing happens only once it is zero or
    /// below, and is then reset to a clip length or speedShooting.
    /// </summary>
    private float timeShoot = 1;
    /// <summary>
    /// Minimum gap in seconds between two reload starts, compared against reloadTime in Reload.
    /// </summary>
    private float reloadDelay = 0.5f;
    public int knowAllBullets;
    /// <summary>
    /// Magazine capacity, used as the target when reloading.
    /// </summary>
    int knowCountBullets;

    /// <summary>
    /// Set once the weapon has been detached on death, so that block runs only once.
    /// </summary>
    public bool death;
    /// <summary>
    /// True while a shot or melee swing is in progress; it blocks new fire input, melee and auto
    /// reload.
    /// </summary>
    public bool fire = false;
    public bool reload = false;

    Rigidbody rig;
    AnimatorStateInfo currentInfo;
    Ray ray;
    RaycastHit hit;

    /// <summary>
    /// Holds the running OneBulletReload so EndOneBulletReload can stop that exact instance.
    /// </summary>
    IEnumerator oneshotReloading;
    /// <summary>
    /// Holds the current flash so a new shot can restart its timer.
    /// </summary>
    IEnumerator muzzleFlash;
    private float reloadTime;

    bool legacy
    {
        get { return AmmoChoose.Instance == null; }
    }

    /// <summary>
    /// Setting the magazine count pushes it to WeaponCotroller.OnFire, so use the property rather
    /// than the field wherever the display should follow.
    /// </summary>
    public int CountBullets
    {
        get { return countBullets; }
        set
        {
            countBullets = value;
            WeaponCotroller.Instance.OnFire(countBullets, id);
        }
    }

    public int AllBullets
    {
        get { return allBullets; }
        set
        {
            allBullets = value;
            WeaponCotroller.Instance.OnReload(allBullets, id);
        }
    }

    /// <summary>
    /// Capacities are captured here before Start reassigns anything. Making the rigidbody kinematic
    /// keeps the weapon on the hands until death releases it.
    /// </summary>
    void Awake ()
    {
        knowCountBullets = CountBullets;
        knowAllBullets = AllBullets;
        playerAudioSource = GetComponentInParent<AudioSource>();
        cameraMain = Camera.main.transform;
        rig = GetComponent<Rigidbody>();
        rig.isKinematic = true;
    }

	/// <summary>
	/// Reload is subscribed to the reload button only while this weapon is enabled, and OnDisable
	/// removes the subscription.
	/// </summary>
	void OnEnable ()
    {
        EventsAggregator.ReloadButtonPress += Reload;
        muzzle.SetActive(false);
    }

    void OnDisable()
    {
        EventsAggregator.ReloadButtonPress -= Reload;
        muzzle.SetActive(false);
    }

    /// <summary>
    /// Assigning through the properties sends the starting counts to WeaponCotroller.
    /// </summary>
    void Start ()
    {
        CountBullets = countBullets;
        AllBullets = allBullets;
    }
	
	void Update ()
    {
        // This only switches infinite ammo on; nothing here switches it back off.
        if (Cheats.infinityAmmo)
        {
            infintyAmmo = true;
        }

        // Reads the hands animator layer that matches the chosen ammo index, which is used below
        // to spot the end of the Reloading state.
        if (AmmoChoose.Instance)
        {
            currentInfo = animHands.GetCurrentAnimatorStateInfo(AmmoChoose.Instance.choosedAmmo);
        }
        else
        {
            currentInfo = animHands.GetCurrentAnimatorStateInfo(AmmoChooseLegacy.Instance.choosedAmmo);
        }

        if (timeShoot > 0)
        {
            timeShoot -= Time.deltaTime;
        }

        // Shooting starts only when fire is false; fire stays true while Shoot runs, so holding
        // the button does not start a second coroutine.
        if (InputManager.fire && !fire && CountBullets > 0)
        {
            // Firing may interrupt a shell-by-shell reload, but a full reload blocks it.
            if (oneBulletReloading || !reload)
            {

                // While the crowbar melee animation is still playing, the press is ignored and
                // only logged.
                if (AmmoChooseLegacy.Instance.isCrowBarMeleeAttackPlaying())
                {
                    CDebug.Log("Double attack detected");
                }
                else
                {
                    if (oneBulletReloading) EndOneBulletReload();
                    fire = true;
                    meleeAttack = false;
                    if (legacy)
                    {
                        AmmoChooseLegacy.Instance.Shoot(true);
                        AmmoChooseLegacy.Instance.Anims[AmmoChooseLegacy.Instance.choosedAmmo].Stop();
                    }
                    else
                    {
                        animHands.SetBool("Shoot", true);
                    }
                    StartCoroutine(Shoot());
                }
            }
        }
        else if (InputManager.fire == false || CountBullets == 0)
        {
            if (fire)
            {
                fire = false;
                if (legacy)
                {
                    AmmoChooseLegacy.Instance.Shoot(false);
                }
                else
                {
                    animHands.SetBool("Shoot", false);
                }
                StopCoroutine(Shoot());
            }
        }

        // Melee cancels any reload in progress, then runs the same Shoot coroutine with
        // meleeAttack set. That gives it the short ray and spends no ammo.
        if (InputManager.MeleeAttack && !fire && !isMeleeWeaponOnly)
        {
            if (oneBulletReloading)
            {
                EndOneBulletReload();
            }

            if (reload)
            {
                reload = false;
                if (legacy)
                {
                    AmmoChooseLegacy.Instance.StopCoroutine(AmmoChooseLegacy.Instance.Reloading());
                }
            }
            fire = true;
            meleeAttack = true;
            if (legacy)
            {
                AmmoChooseLegacy.Instance.Shoot(true);
            }
            StartCoroutine(Shoot());
        }

        // The R key and the empty-magazine case below both go through Reload, which applies its
        // own delay and ammo checks. Melee-only weapons never start one.
        if (Input.GetKey(KeyCode.R) && CountBullets < knowCountBullets && AllBullets > 0)
        {
            if (!reload)
            {
                Debug.Log("Reloading started");
                if (!isMeleeWeaponOnly)
                {
                    Reload();
                }
            }
        }
        if (CountBullets <= 0 && AllBullets > 0)
        {
            if (!reload && !fire)
            {
                Debug.Log("Auto Reloading started");
                if (!isMeleeWeaponOnly)
                {
                    Reload();
                }
            }
        }
        // A full reload finishes once the hands animator's Reloading state has played past its
        // end, that is, normalizedTime above 1.
        if (currentInfo.IsName("Reloading") && currentInfo.normalizedTime > 1 && reload)
        {
            EndReload();
        }

        // On death the weapon is unparented, the hands animator is disabled and physics is turned
        // on; death makes this happen once.
        if (!PlayerHealth.Instance.Alive && !death)
        {
            transform.parent = null;
            animHands.enabled = false;
            rig.isKinematic = false;
            death = true;
        }
    }

    /// <summary>
    /// Shell-by-shell reload on the legacy Animation. It plays the start clip, then one shell per
    /// reload clip length plus 0.15 s until the magazine is full or the reserve is empty, then the
    /// end clip. isShotGunReloading stays true throughout.
    /// </summary>
    IEnumerator OneBulletReload()
    {
        
        AmmoChooseLegacy.Instance.isShotGunReloading = true;
        Animation an = AmmoChooseLegacy.Instance.Anims[AmmoChooseLegacy.Instance.choosedAmmo];
        an.Play(AmmoChooseLegacy.Instance.ShotGunStartReload.name);
        Debug.Log("[SGR]: start reloading");
        yield return new WaitForSeconds(AmmoChooseLegacy.Instance.ShotGunStartReload.length);

        while (CountBullets < knowCountBullets)
        {
            // Firing mid-loop calls EndOneBulletReload, which stops this coroutine itself.
            if (fire)
            {
                EndOneBulletReload();
            }
            if (AllBullets > 0)
            {
                an.Play(AmmoChooseLegacy.Instance.ReloadClips[AmmoChooseLegacy.Instance.choosedAmmo].name);
                SoundManager.PlayClip(reloadSounds[UnityEngine.Random.Range(0, reloadSounds.Length)], transform.position, 0, maxRadius: 500);
                Debug.Log("[SGR]: reloading [" + CountBullets + "]");
                yield return new WaitForSeconds(AmmoChooseLegacy.Instance.ReloadClips[AmmoChooseLegacy.Instance.choosedAmmo].length + 0.15f);
                // Moves one shell from reserve to magazine. With a reserve of 1, 1 - 1 = 0 takes
                // the else branch: the magazine gains 1 and the reserve becomes 0.
                if (AllBullets - 1 > 0)
                {
                    AllBullets--;
                    CountBullets++;
                }
                else
                {
                    CountBullets += AllBullets;
                    AllBullets = 0;
                }
            }
            else
            {
                // With an empty reserve the loop ends early and goes on to the end clip.
                EndOneBulletReload();
                break;
            }
        }
        
        an.Play(AmmoChooseLegacy.Instance.ShotGunEndReload.name);
        SoundManager.PlayClip(endReloadSounds[UnityEngine.Random.Range(0, endReloadSounds.Length)], transform.position, 0, maxRadius: 500);
        Debug.Log("[SGR]: end reloading");
        yield return new WaitForSeconds(AmmoChooseLegacy.Instance.ShotGunEndReload.length);

        AmmoChooseLegacy.Instance.isShotGunReloading = false;
        EndOneBulletReload();
    }

    /// <summary>
    /// Stops the shell coroutine if one was started and clears the reload state here, in
    /// AmmoChooseLegacy and in CameraRotate. Every shot also calls it, so it runs even when no
    /// reload is active.
    /// </summary>
    void EndOneBulletReload()
    {
        if (oneshotReloading != null)
        {
            StopCoroutine(oneshotReloading);
        }
        reload = false;
        AmmoChooseLegacy.Instance.isShotGunReloading = false;

        CameraRotate.Instanse.reload = reload;
        if (legacy)
        {
            AmmoChooseLegacy.Instance.Reload(false);
        }
    }

    /// <summary>
    /// Tops up the magazine from the reserve. With capacity 10, magazine 3 and reserve 20, 20 - 7 =
    /// 13 &gt; 0, so the reserve becomes 13 and the magazine 10. With reserve 5, 5 - 7 is not
    /// positive, so the magazine becomes 8 and the reserve 0.
    /// </summary>
    public void EndReload()
    {
        if (AllBullets - (knowCountBullets - CountBullets) > 0)
        {
            AllBullets -= knowCountBullets - CountBullets;
            CountBullets = knowCountBullets;
        }
        else
        {
            CountBullets += AllBullets;
            AllBullets = 0;
        }
        reload = false;
        CameraRotate.Instanse.reload = reload;
        if (legacy)
        {
            AmmoChooseLegacy.Instance.Reload(false);
        }
        else
        {
            animHands.SetBool("Reloading", false);
        }
    }

    /// <summary>
    /// Starts a reload at most once per reloadDelay seconds, and only when the magazine is below
    /// capacity with reserve left. Both branches clear fire, hide the muzzle and tell CameraRotate.
    /// Shell weapons then start OneBulletReload; the others play a sound and start the reload
    /// animation, which Update completes through EndReload.
    /// </summary>
    void Reload()
    {
        if (Time.timeSinceLevelLoad > reloadTime + reloadDelay)
        {
            if (CountBullets < knowCountBullets && AllBullets > 0)
            {
                // The stamp is set even when a reload is already running, which pushes back the
                // next allowed start.
                reloadTime = Time.timeSinceLevelLoad;
                if (!reload)
                {
                    if (oneBulletReloading)
                    {

                        reload = true;
                        fire = false;
                        muzzle.SetActive(false);
                        StopCoroutine(Shoot());
                        CameraRotate.Instanse.reload = reload;
                        oneshotReloading = OneBulletReload();
                        StartCoroutine(oneshotReloading);
                    }
                    else
                    {
                        reload = true;
                        fire = false;
                        muzzle.SetActive(false);
                        StopCoroutine(Shoot());
                        CameraRotate.Instanse.reload = reload;
                        if (reloadSounds.Length > 0)
                        {
                            SoundManager.PlayClip(reloadSounds[UnityEngine.Random.Range(0, reloadSounds.Length)], transform.position, 0, maxRadius: 500);
                        }

                        if (legacy)
                        {
                            AmmoChooseLegacy.Instance.Shoot(false);
                            AmmoChooseLegacy.Instance.Reload(true);
                        }
                        else
                        {
                            animHands.SetBool("Shoot", false);
                            animHands.SetBool("Reloading", true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loops once per frame while fire or melee input is held, rounds remain or a swing is pending,
    /// the player is alive and no reload runs. Each time the cooldown reaches zero it fires one
    /// ray; otherwise it just yields.
    /// </summary>
    IEnumerator Shoot()
    {
        while ((InputManager.fire || InputManager.MeleeAttack) && (CountBullets > 0 || meleeAttack) && PlayerHealth.Instance.Alive && !reload)
        {
            ray = new Ray(cameraMain.position, cameraMain.forward);
            if (timeShoot <= 0)
            {
                // Every shot cancels any shell-by-shell reload.
                EndOneBulletReload();
                int r = UnityEngine.Random.Range(0, shootSounds.Length);
                float rayLength = shootRange;
                Debug.Log("shooting");
                // Melee uses a 3-unit ray. Its cooldown comes from the crowbar clip when ammo slot
                // 4 has one, otherwise from meleeAttackRef's length or speedShooting.
                if (meleeAttack || isMeleeWeaponOnly)
                {
                    Debug.Log("melee shooting");
                    rayLength = 3;
                    if (AmmoChooseLegacy.Instance.choosedAmmo == 4 && AmmoChooseLegacy.Instance.currentCrowbarClip)
                    {
                        timeShoot = AmmoChooseLegacy.Instance.currentCrowbarClip.length;
                    }
                    else
                    {
                        timeShoot = meleeAttackRef ? meleeAttackRef.length : speedShooting;
                    }
                }
                else
                {
                    // Gunfire notifies both enemy types around the weapon's position; melee does
                    // not.
                    RE2EnemyBase.AttrackZombies(transform.position, 50);
                    Zombie.AttrackZombies(transform.position, 100);

                    if (!infintyAmmo)
                    {
                        CountBullets--;
                    }
                    // Restarting the flash keeps the muzzle lit 0.3 s after the latest shot rather
                    // than the first.
                    if (muzzleFlash != null) StopCoroutine(muzzleFlash);
                    muzzleFlash = MuzzleFlash();
                    StartCoroutine(muzzleFlash);

                    SoundManager.PlayClip(shootSounds[r], transform.position, 0, maxRadius: 500);

                    timeShoot = speedShootingRef ? speedShootingRef.length : speedShooting;
                }


                Debug.DrawRay(ray.origin, ray.direction * rayLength, Color.red, 1);
                if (Physics.Raycast(ray, out hit, rayLength, layerEnemy))
                {
                    // Melee hits deal a flat 100.
                    int dmg = 100;
                    if (!meleeAttack && !isMeleeWeaponOnly)
                    {

                        // Full damage holds out to 10% of range, then drops linearly to zero at
                        // 110%. With range 50 and damage 10, min is 5; at 30 units the factor is
                        // (55 - 30) / 50 = 0.5, giving 5, and at 5 units or closer it clamps to 1.
                        // The distance is measured to the hit object's transform, not the hit
                        // point.
                        float min = rayLength * 0.1f;
                        float max = rayLength;

                        float distance = Vector3.Distance(transform.position, hit.transform.position);
                        dmg = Mathf.RoundToInt(damage * Mathf.Clamp01((max + min - distance) / max));

                    }

                    // This local shadows the field. Any hit rigidbody is pushed along the ray with
                    // a unit impulse.
                    Rigidbody rig = hit.transform.GetComponent<Rigidbody>();
                    if (rig)
                    {
                        rig.AddForce(ray.direction, ForceMode.Impulse);
                    }

                    // One hit can damage an Explosive, a Zombie and an RE2EnemyBase found on the
                    // same object's parents.
                    Explosive ex = hit.transform.GetComponentInParent<Explosive>();
                    if (ex)
                    {
                        ex.Hit(dmg);
                    }

                    Zombie z = hit.transform.GetComponentInParent<Zombie>();
                    if (z)
                    {
                        int i = UnityEngine.Random.Range(0, 5);
                        z.TakeDamage(dmg);
                        SoundManager.PlayClip(sufferZombieSounds[UnityEngine.Random.Range(0, sufferZombieSounds.Length)], z.transform.position, WEAPON_VOLUME, maxRadius: 500);
                    }

                    RE2EnemyBase enemy = hit.transform.GetComponentInParent<RE2EnemyBase>();
                    if (enemy)
                    {
                        int i = UnityEngine.Random.Range(0, 5);
                        enemy.TakeDamage(dmg);
                        SoundManager.PlayClip(sufferZombieSounds[UnityEngine.Random.Range(0, sufferZombieSounds.Length)], enemy.transform.position, WEAPON_VOLUME, maxRadius: 500);
                    }

                    // The impact effect follows what was hit: flesh for either enemy type, metal
                    // for explosives or Metal-tagged objects, otherwise generic. Each is rotated
                    // to face along the surface normal.
                    if (z || enemy)
                    {
                        Instantiate(impactZombie, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                    else if (ex || hit.transform.CompareTag("Metal"))
                    {
                        Instantiate(impactMetal, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                    else
                    {
                        Instantiate(impactOther, hit.point, Quaternion.LookRotation(hit.normal));
                    }
                }
                // Cleared after every shot or swing, so a later pass through the loop is a gun
                // shot unless the weapon is melee-only.
                meleeAttack = false;
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Shows the muzzle object for 0.3 s.
    /// </summary>
    IEnumerator MuzzleFlash()
    {
        muzzle.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        muzzle.SetActive(false);
    }
}
