/*
 * Drives the hand weapons through legacy Animation clips. Anims, ws, AmmunitionSkin,
 * AmmunitionBone and every clip array share the same weapon index. Shoot and Reload set flags, and
 * Update turns them into a clip each frame in this order: shooting, then the start window after a
 * switch, then idle. A reload holds idle off until the Reloading coroutine calls EndReload. Index
 * 4 has its own handling: it picks between two melee clips and queues idle behind them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoChooseLegacy : MonoBehaviour
{
    public static AmmoChooseLegacy Instance;

    bool isStarting = false;
    public bool isShooting = false;
    bool isReloading = false;
    public bool isShotGunReloading = false;
    float startingTimer = 0;
    /// <summary>
    /// Seconds of the start window opened by SetWeaponState, during which Update cross-fades to
    /// idle over one second.
    /// </summary>
    float startingDelay = 1;

    public GameObject[] AmmunitionSkin;
    public GameObject[] AmmunitionBone;

    public WeaponShoot[] ws;
    public AnimationClip ShotGunStartReload;
    public AnimationClip ShotGunEndReload;
    public Animation[] Anims;
    public AnimationClip[] IdleClips;
    public AnimationClip[] StartClips;
    public AnimationClip[] ShootClips;
    public AnimationClip[] ReloadClips;
    public AnimationClip[] MeleeClips;
    public AnimationClip crowBarSecondClip;
    /// <summary>
    /// Drawn in Shoot on each press, from 0 to 1. At index 4, values above 0.5 pick MeleeClips[4]
    /// and lower values pick crowBarSecondClip, e.g. 0.7 plays MeleeClips[4].
    /// </summary>
    public float random = 0;
    public AnimationClip currentCrowbarClip;

    public string[] NameWeapon;
    
    public int choosedAmmo = 0;
    public Transform[] handsCoordRefs;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SwitchToWeapon(choosedAmmo);
        Anims[0].Play(StartClips[0].name);
    }

    public void SwitchToWeapon(int id)
    {
        if (id >= 0 && id < AmmunitionSkin.Length)
        {
            choosedAmmo = id;
            DisableAll();
            SetWeaponState(choosedAmmo, true);
        }
    }

    public void DisableAll()
    {
        for (int i = 0; i < AmmunitionSkin.Length; i++)
        {
            SetWeaponState(i, false);
        }
    }

    public void SetWeaponState(int id, bool value)
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].gameObject.SetActive(false);
        }

        // Every animation object is first switched off and only this one gets value, so a false
        // call leaves none active. Every call, including those from DisableAll, also restarts the
        // start window.
        Anims[id].gameObject.SetActive(value);

        ws[id].enabled = value;
        ws[id].reload = false;
        isShotGunReloading = false;

        isStarting = true;
        startingTimer = startingDelay;
        
        AmmunitionSkin[id].SetActive(value);
        AmmunitionBone[id].SetActive(value);

        if (value)
        {
            Anims[id].Play(StartClips[id].name);
            AmmunitionBone[id].GetComponent<WeaponShoot>().reload = false;
        }
    }

    public bool isCrowBarMeleeAttackPlaying()
    {
        // True while the current weapon's melee clip or crowBarSecondClip is playing on its
        // Animation.
        if (Anims[choosedAmmo].IsPlaying(MeleeClips[choosedAmmo].name) || Anims[choosedAmmo].IsPlaying(crowBarSecondClip.name))
        {
            return true;
        }

        return false;
    }

    void PlayShootAnimation()
    {
        if (choosedAmmo == 4)
        {
            // At index 4 a running melee clip is not cut short; later fire calls return until it
            // ends.
            if (Anims[choosedAmmo].IsPlaying(MeleeClips[choosedAmmo].name) || Anims[choosedAmmo].IsPlaying(crowBarSecondClip.name))
            {
                return;
            }
        }

        Anims[choosedAmmo].Stop(ReloadClips[choosedAmmo].name);


        if (ws[choosedAmmo].meleeAttack || ws[choosedAmmo].isMeleeWeaponOnly)
        {
            if (choosedAmmo == 4)
            {
                if (random > .5f)
                {
                    currentCrowbarClip = MeleeClips[choosedAmmo];
                }
                else
                {
                    currentCrowbarClip = crowBarSecondClip;
                }
                Anims[choosedAmmo].Play(currentCrowbarClip.name);
            }
            else
            {
                Anims[choosedAmmo].Play(MeleeClips[choosedAmmo].name);
            }
        }
        else if (!Anims[choosedAmmo].IsPlaying(ShootClips[choosedAmmo].name))
        {
            // The clip is queued only when it isn't already playing, so holding fire doesn't
            // restart it each frame. States whose name contains either substring play at 2.5 times
            // speed.
            AnimationState state = Anims[choosedAmmo].CrossFadeQueued(ShootClips[choosedAmmo].name);
            if (state.name.Contains("mp5_shot"))
            {
                state.speed = 2.5f;
            }
            if (state.name.Contains("hk416_shot"))
            {
                state.speed = 2.5f;
            }
        }
    }

    void Update()
    {
        if (isShooting)
        {
            PlayShootAnimation();
        }
        else if (!isShotGunReloading && !isReloading)
        {
            if (isStarting)
            {
                Anims[choosedAmmo].CrossFade(IdleClips[choosedAmmo].name, 1f);
                startingTimer -= Time.deltaTime;
                if (startingTimer < 0)
                {
                    isStarting = false;
                }
            }
            else
                if (choosedAmmo == 4)
                {
                    // At index 4, idle waits for the melee clip to finish instead of cross-fading
                    // over it.
                    Anims[choosedAmmo].PlayQueued(IdleClips[choosedAmmo].name, QueueMode.CompleteOthers);

                }
                else
                {
                    Anims[choosedAmmo].CrossFade(IdleClips[choosedAmmo].name);
                }
        }
    }

    public void Shoot(bool state)
    {
        // The draw happens only on the press, so the melee clip choice holds while fire stays
        // held.
        if (state && !isShooting)
        {
            random = UnityEngine.Random.value;
        }
        // During a reload the shooting flag is frozen, so a press then is dropped.
        if (!isReloading)
        {
            isShooting = state;
        }
        // Calling Update here applies the new flags at once; it also runs the start-window
        // countdown one extra time.
        Update();
    }

    public void Reload(bool state)
    {

        if (state)
        {
            isReloading = true;
            StartCoroutine(Reloading());
        }
    }

    void OnDisable()
    {
        StopCoroutine(Reloading());
    }

    public System.Collections.IEnumerator Reloading()
    {
        AnimationState state = Anims[choosedAmmo].PlayQueued(ReloadClips[choosedAmmo].name, QueueMode.PlayNow);
        // Waits until the reload clip is 95% played, e.g. about 1.9 seconds for a 2 second clip at
        // normal speed. It then releases the reload lock.
        while (state.normalizedTime < .95f)
            yield return null;

        EndReload();
    }

    public void EndReload()
    {
        isReloading = false;

        ws[choosedAmmo].EndReload();
    }
}
