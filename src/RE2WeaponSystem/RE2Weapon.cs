/*
 * Runs a first-person weapon as a state machine: assigning State plays a randomly chosen clip for
 * that state and, for every state but Idle, starts a coroutine that fires begin and end callbacks
 * around the clip and then returns to Idle. Update turns input into transitions only while Idle,
 * except that melee can cut a reload short. The shoot and melee callbacks cast a ray from the main
 * camera, damage the components on the hit object and its parents, and spawn an impact effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RE2Utility;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RE2WeaponSystem
{
    public class RE2Weapon : MonoBehaviour
    {
        /// <summary>
        /// Entering a state indexes its list with Random.Range(0, Count), so every list a state
        /// uses must hold at least one clip or the State setter throws.
        /// </summary>
        [Serializable]
        public class RE2WeaponAnimationSettings
        {
            public Animation anim;
            [Space(5)]
            public List<AnimationClip> idleClip;
            public List<AnimationClip> startClip;
            public List<AnimationClip> shootClip;
            public List<AnimationClip> meleeClip;
            public List<AnimationClip> reloadClip;
        }

        [Serializable]
        public class RE2WeaponWeaponSettings
        {
            public enum RE2WeaponSlot
            {
                Light,//0
                Common,//1
                Super,//2
            }
            [Header("Имя, которое отображается игроку")]
            public string name;
            [Header("Иконка")]
            public Sprite icon;
            [Header("Число патронов в магазине")]
            public int maxClipBulletsCount = 10;
            [Header("Общее число патронов")]
            public int maxBulletsCount = 200;
            [Header("Задержка меж выстрелами в секундах")]
            public float speedShooting = 1;
            public int CurrentClipBulletsCount
            {
                get; set;
            }
            public int CurrentBulletsCount
            {
                get; set;
            }
            [Header("Урон")]
            public int damage = 10;
            [Header("Слот в котором можно держать оружие")]
            public RE2WeaponSlot slot;
            [Header("Тип отображения патронов")]
            public AmmoGridType ammoGridType;
            public bool CanMelee;

            public event Action OnShoot = () => { };
            public event Action OnReload = () => { };

            public void SetCurrentValuesToMaximum()
            {
                CurrentClipBulletsCount = maxClipBulletsCount;
                CurrentBulletsCount = maxBulletsCount;
            }
            public bool CanShoot
            {
                get
                {
                    if (CurrentClipBulletsCount > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// Does not check CanShoot itself; Update enters the Shoot state only while CanShoot is
            /// true.
            /// </summary>
            public void Shoot()
            {
                CurrentClipBulletsCount--;
                OnShoot();
            }
            public bool CanReload
            {
                get
                {
                    if (CurrentBulletsCount > 0 && CurrentClipBulletsCount < maxClipBulletsCount)
                    {
                        return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// Moves as many rounds as the clip lacks, capped by the reserve. Example: clip size
            /// 10, 3 loaded, 5 in reserve: val is 7, capped to 5, leaving 8 loaded and 0 in
            /// reserve.
            /// </summary>
            public void Reload()
            {
                int val = maxClipBulletsCount - CurrentClipBulletsCount;
                if (CurrentBulletsCount < val)
                {
                    val = CurrentBulletsCount;
                }
                CurrentBulletsCount -= val;
                CurrentClipBulletsCount += val;
                OnReload();
                CDebug.Log(string.Format("[Reloading]: +{0} . Current value: [{1}/{2} ({3}/{4})]",
                    val, CurrentClipBulletsCount, maxClipBulletsCount,
                    CurrentBulletsCount, maxBulletsCount), null);
            }
            public void ReloadOne()
            {
                if (CurrentBulletsCount > 0 && CurrentClipBulletsCount < maxClipBulletsCount)
                {
                    CurrentBulletsCount--;
                    CurrentClipBulletsCount++;
                    OnReload();
                }
            }
        }

        [Serializable]
        public class RE2WeaponAudioSettings
        {
            public AudioClip[] ShootSounds;
            public AudioClip[] ShootEndSounds;
            public AudioClip[] ReloadSounds;
            public AudioClip[] EndReloadSounds;
            public AudioClip[] MeleeHitSound;
            public AudioClip[] MeleeHitOtherSound;
            public AudioClip[] StartSounds;
        }

        public RE2WeaponAnimationSettings animationSettings;
        public RE2WeaponWeaponSettings weaponSettings;
        public RE2WeaponAudioSettings AudioSettings;

        public int Id;
        public enum RE2WeaponStates
        {
            Starting,
            Idle,
            Shoot,
            Reloading,
            Melee,
        }
        RE2WeaponStates _state;
        public RE2WeaponStates State
        {
            get
            {
                return _state;
            }
            // Each assignment runs its state's side effects even when the value is unchanged. Each
            // non-Idle branch stores its coroutine in corutine, replacing the earlier reference,
            // so only the most recent one can be stopped.
            set
            {
                Debug.developerConsoleVisible = true;
                _state = value;
                switch (_state)
                {
                    case RE2WeaponStates.Starting:
                        {
                            AnimationClip anim = animationSettings.startClip[Random.Range(0,
                                animationSettings.startClip.Count)];
                            if (AudioSettings.StartSounds.Length > 0)
                            {
                                AudioSource source;
                                SoundManager.PlayRandomClip(AudioSettings.StartSounds,
                                    transform.position, out source, 0f, 1f);
                            }

                            // playClip is true, so the coroutine plays the start clip and returns
                            // to Idle after its length.
                            corutine = SwitchStateDelayed(RE2WeaponStates.Idle,
                                anim, true);
                            StartCoroutine(corutine);
                            break;
                        }
                    case RE2WeaponStates.Idle:
                        {
                            AnimationClip anim = animationSettings.idleClip[Random.Range(0,
                                animationSettings.idleClip.Count)];
                            animationSettings.anim.Play(anim.name);
                            break;
                        }
                    case RE2WeaponStates.Shoot:
                        {
                            // Stopping first leaves nothing playing, so PlayQueued starts the shot
                            // clip at once. Speed makes the clip span exactly speedShooting
                            // seconds: a 0.5 s clip with speedShooting 0.25 plays at speed 2.
                            animationSettings.anim.Stop();
                            AnimationClip anim = animationSettings.shootClip[Random.Range(0,
                                animationSettings.shootClip.Count)];
                            AnimationState state =
                                animationSettings.anim.PlayQueued(anim.name);
                            state.speed = state.length / weaponSettings.speedShooting;
                            // The clip is already playing, so playClip is false and the wait is
                            // speedShooting rather than the clip length; OnShootBegin fires at
                            // once and OnShootEnd when the wait ends.
                            corutine = SwitchStateDelayed(RE2WeaponStates.Idle,
                                anim, false, OnShootBegin, OnShootEnd, weaponSettings.speedShooting);
                            StartCoroutine(corutine);
                            break;
                        }
                    case RE2WeaponStates.Reloading:
                        {
                            AnimationClip anim = animationSettings.reloadClip[Random.Range(0,
                                animationSettings.reloadClip.Count)];
                            // Ammo moves only in OnReloadEnd, after the whole clip; if Update
                            // stops this coroutine for a melee attack, the end callback never runs
                            // and no rounds are loaded.
                            corutine = SwitchStateDelayed(RE2WeaponStates.Idle,
                                anim, true, OnReloadBegin, OnReloadEnd);
                            StartCoroutine(corutine);
                            break;
                        }
                    case RE2WeaponStates.Melee:
                        {
                            AnimationClip anim = animationSettings.meleeClip[Random.Range(0,
                                animationSettings.meleeClip.Count)];
                            corutine = SwitchStateDelayed(RE2WeaponStates.Idle,
                                anim, true, OnMeleeBegin);
                            StartCoroutine(corutine);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        public bool useAble;
        protected IEnumerator corutine;
        /// <summary>
        /// Raised first in OnShootBegin; RE2WeaponMuzzle subscribes to it. The empty initial
        /// handler lets it be called with no subscribers.
        /// </summary>
        public Action onShoot = () => { };
        /// <summary>
        /// AutoAssign appends to these lists, so clearing them first keeps a repeat run from adding
        /// every clip twice.
        /// </summary>
        public void ClearAnimations()
        {
            animationSettings.idleClip = new List<AnimationClip>();
            animationSettings.meleeClip = new List<AnimationClip>();
            animationSettings.reloadClip = new List<AnimationClip>();
            animationSettings.shootClip = new List<AnimationClip>();
            animationSettings.startClip = new List<AnimationClip>();
        }
        /// <summary>
        /// Sorts the Animation's clips into state lists by case-sensitive substring match: "UP" and
        /// "start" go to startClip, "shot" to shootClip, "hit" and "strike" to meleeClip, "reload"
        /// to reloadClip, "idle" to idleClip. A name holding several keys, such as "shot_hit",
        /// lands in several lists.
        /// </summary>
        public void AutoAssign()
        {
            Debug.Log("Assigning animations of " + animationSettings.anim.name);
            AnimationClip[] idle = FindAnimationClip("idle");
            if (idle != null)
                animationSettings.idleClip.AddRange(idle);

            AnimationClip[] up = FindAnimationClip("UP");
            AnimationClip[] _start = FindAnimationClip("start");
            if (up != null)
                animationSettings.startClip.AddRange(up);
            if (_start != null)
                animationSettings.startClip.AddRange(_start);

            AnimationClip[] shoot = FindAnimationClip("shot");
            if (shoot != null)
                animationSettings.shootClip.AddRange(shoot);

            AnimationClip[] hit = FindAnimationClip("hit");
            AnimationClip[] reload2 = FindAnimationClip("strike");
            if (hit != null)
                animationSettings.meleeClip.AddRange(hit);
            if (reload2 != null)
                animationSettings.meleeClip.AddRange(reload2);

            AnimationClip[] reload = FindAnimationClip("reload");

            if (reload != null)
                animationSettings.reloadClip.AddRange(reload);
        }
        /// <summary>
        /// Enumerating an Animation yields one AnimationState per clip. Returns null rather than an
        /// empty array when nothing matches, which is why AutoAssign checks each result before
        /// AddRange.
        /// </summary>
        AnimationClip[] FindAnimationClip(string name)
        {
            var foundClips = new List<AnimationClip>();
            foreach (AnimationState state in animationSettings.anim)
            {
                if (state.clip.name.Contains(name))
                {
                    foundClips.Add(state.clip);
                    Debug.Log(string.Format("Assigning: [{0}] as [{1}]", state.clip.name, name));
                }
            }
            if (foundClips.Count > 0)
            {
                return foundClips.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Unity calls Awake before the first OnEnable, so ammo is full before the Starting state
        /// begins.
        /// </summary>
        void Awake()
        {
            weaponSettings.SetCurrentValuesToMaximum();
        }
        /// <summary>
        /// Each check sees the state set by the one before it, so within a single frame reload wins
        /// over melee and melee over fire.
        /// </summary>
        void Update()
        {
            if (State == RE2WeaponStates.Idle)
            {
                // An empty clip triggers a reload without the reload key, provided reserve ammo
                // remains.
                if (InputManager.Reload || !weaponSettings.CanShoot)
                {
                    if (weaponSettings.CanReload)
                        State = RE2WeaponStates.Reloading;
                }
                if (InputManager.MeleeAttack && State == RE2WeaponStates.Idle)
                {
                    State = RE2WeaponStates.Melee;
                }
            }
            if ((State == RE2WeaponStates.Idle) && InputManager.fire && weaponSettings.CanShoot)
            {
                State = RE2WeaponStates.Shoot;
            }

            if (State == RE2WeaponStates.Reloading)
            {
                if (InputManager.MeleeAttack)
                {
                    // corutine holds the reload coroutine here, the last one started; stopping it
                    // keeps it from later switching the weapon back to Idle in the middle of the
                    // swing.
                    StopCoroutine(corutine);
                    State = RE2WeaponStates.Melee;
                }
            }
            PostUpdate();
        }
        protected virtual void PostUpdate()
        {

        }
        /// <summary>
        /// A length of zero or less (the default -1) means the clip's own length. The begin
        /// callback runs at once, the end callback after the wait, and the state switch waits for
        /// the end of that frame.
        /// </summary>
        private IEnumerator SwitchStateDelayed(RE2WeaponStates state, AnimationClip clip,
            bool playClip, Action beginCallBack = null, Action endCallBack = null,
            float length = -1)
        {
            if (length <= 0)
            {
                length = clip.length;
            }
            if (playClip)
            {
                animationSettings.anim.Play(clip.name);
            }
            if (beginCallBack != null)
            {
                beginCallBack();
            }
            yield return new WaitForSeconds(length);
            if (endCallBack != null)
            {
                endCallBack();
            }
            yield return new WaitForEndOfFrame();
            State = state;
        }
        /// <summary>
        /// Refills only the reserve; the loaded clip is left as it is.
        /// </summary>
        public void OnPickUpAmmo()
        {
            weaponSettings.CurrentBulletsCount = weaponSettings.maxBulletsCount;
            useAble = true;
        }
        void OnEnable()
        {
            State = RE2WeaponStates.Starting;
        }
        protected virtual void OnReloadBegin()
        {
            AudioSource source;
            SoundManager.PlayRandomClip(AudioSettings.ReloadSounds,
                                   transform.position, out source, 0f, 1f);
        }
        /// <summary>
        /// The ammo transfer happens here, at the end of the reload clip, not when reloading
        /// begins.
        /// </summary>
        protected virtual void OnReloadEnd()
        {
            weaponSettings.Reload();
            AudioSource source;
            SoundManager.PlayRandomClip(AudioSettings.EndReloadSounds,
                                   transform.position, out source, 0f, 1f);
        }

        /// <summary>
        /// onShoot and the ammo decrement come first, then a 50-unit ray from the main camera on
        /// the manager's enemy layer. Raycast returns every Component on the hit object and its
        /// parents, Transforms included, and DoDamageToComponent does nothing for types it does not
        /// handle. On a miss, c is null and hit stays default, so no damage or impact follows.
        /// </summary>
        protected virtual void OnShootBegin()
        {
            onShoot();
            weaponSettings.Shoot();
            RaycastHit hit;

            Component[] c = RE2Vectors.Raycast<Component>(out hit, 50, RE2WeaponManager.instance.layerEnemy);
            AudioSource source;
            SoundManager.PlayRandomClip(AudioSettings.ShootSounds,
                                   transform.position, out source, 0f, 1f);
            if (c != null)
            {
                for (int i = 0; i < c.Length; i++)
                {
                    DoDamageToComponent(c[i]);
                }
            }
            SpawnImpact(hit);
        }
        protected virtual void OnShootEnd()
        {
            AudioSource source;
            SoundManager.PlayRandomClip(AudioSettings.ShootEndSounds,
              transform.position, out source, 0f, 1f);
        }
        /// <summary>
        /// Returning when CanMelee is false skips the hit, but the Melee state still plays its clip
        /// and returns to Idle. The ray reaches 2.3 units; a hit with any RE2EnemyBase plays
        /// MeleeHitSound, any other hit MeleeHitOtherSound, and a miss plays ShootSounds.
        /// </summary>
        protected void OnMeleeBegin()
        {
            if (!weaponSettings.CanMelee)
                return;
            RaycastHit hit;
            Component[] c = RE2Vectors.Raycast<Component>(out hit, 2.3f, RE2WeaponManager.instance.layerEnemy);
            AudioSource source;
            if (c != null)
            {
                bool isEnemy = false;
                for (int i = 0; i < c.Length; i++)
                {
                    if (c[i] as RE2EnemyBase != null)
                    {
                        isEnemy = true;
                    }
                }
                if (isEnemy)
                    SoundManager.PlayRandomClip(AudioSettings.MeleeHitSound,
                                   transform.position, out source, 0f, 1f);
                else
                    SoundManager.PlayRandomClip(AudioSettings.MeleeHitOtherSound,
                                   transform.position, out source, 0f, 1f);
                for (int i = 0; i < c.Length; i++)
                {
                    DoDamageToComponent(c[i]);
                }
            }
            else
            {
                SoundManager.PlayRandomClip(AudioSettings.ShootSounds,
                                 transform.position, out source, 0f, 1f);
            }
            SpawnImpact(hit);
        }
        /// <summary>
        /// Only a real hit has a transform; the effect prefab comes from RE2WeaponManager for that
        /// transform and faces along the surface normal.
        /// </summary>
        void SpawnImpact(RaycastHit hit)
        {
            if (hit.transform)
            {
                Instantiate(
                    RE2WeaponManager.instance.GetImpact(hit.transform),

                    hit.point,
                    Quaternion.LookRotation(hit.normal));
            }
        }
        /// <summary>
        /// Damage falls off with distance d from the weapon to the component's transform: factor =
        /// Clamp01(0.1 + (55 - d) / 50). It is 1 up to 10 units, 0.6 at 30 and 0 from 60 on; with
        /// damage 10, a target at 30 units takes 6.
        /// </summary>
        void DoDamageToComponent(Component comp)
        {
            float minDamage = 5;
            float maxDamage = 50;
            float distance = Vector3.Distance(transform.position, comp.transform.position);
            int damageFinal = Mathf.RoundToInt(weaponSettings.damage * Mathf.Clamp01(0.1f + (maxDamage + minDamage - distance) / maxDamage));

            // Each cast matches one component type; a Rigidbody gets a unit impulse along the
            // camera's view, and a car takes a tenth of the damage, so 6 becomes 0.6.
            Rigidbody body = comp as Rigidbody;
            if (body)
            {
                body.AddForce(Camera.main.transform.forward, ForceMode.Impulse);
            }
            Explosive ex = comp as Explosive;
            if (ex)
            {
                ex.Hit(damageFinal);
            }
            Zombie zombie = comp as Zombie;
            if (zombie)
            {
                zombie.TakeDamage(damageFinal);
            }
            RE2EnemyBase enemy = comp as RE2EnemyBase;
            if (enemy)
            {
                enemy.TakeDamage(damageFinal);
            }
            RE2Car car = comp as RE2Car;
            if (car)
            {
                car.TakeDamage(damageFinal * 0.1f);
            }
        }
    }
}
