/*
 * Builds the player's weapon set as inactive children of this object, activates one at a time, and
 * picks the impact effect for a hit. At Start it destroys the weapons it already held, takes
 * prefabs from the weapon system's selection or, when a save is loading outside an arena, from the
 * saved weapon IDs, then instantiates each with a position offset. It then activates the saved
 * weapon or the first one. A delayed call removes every scene weapon the manager did not build.
 * Switching keeps currentWeapon, currentWeaponId and lastWeaponId in step.
 */
using System.Collections.Generic;
using RE2Utility;
using UnityEngine;
using UnityEngine.UI;
namespace RE2WeaponSystem
{
    public class RE2WeaponManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; any later manager destroys its own GameObject instead of replacing this
        /// one.
        /// </summary>
        public static RE2WeaponManager instance;
        [Tooltip("Path to weapon prefabs")]
        public string path;
        public LayerMask layerEnemy;
        public GameObject impactZombie;
        public GameObject impactMetal;
        public GameObject impactOther;
        public List<RE2Weapon> weapons;
        public List<RE2Weapon> prefabs = new List<RE2Weapon>();
        public RE2Weapon currentWeapon;
        public int currentWeaponId;
        public int lastWeaponId;

        #region PrivateVariables
        /// <summary>
        /// Matched by substring in CheckForOwnOffsetWeapon; matching weapons get the (0.18, 0,
        /// 0.13) offset.
        /// </summary>
        string[] ownOffsetWeapons =
        {
            "11.AK(Clone)"
        };
        #endregion

        #region PrivateMethods
        /// <summary>
        /// The save branch runs second, so when it applies it replaces the selection list; saved
        /// IDs are positions in allWeapons.
        /// </summary>
        private void LoadCurrentWeapons()
        {
            if (RE2WeaponSystem.Instance)
            {
                prefabs = new List<RE2Weapon>(RE2WeaponSystem.Instance.selectedWeapons);
            }

            if (RE2SaveManager.Instance && RE2SaveManager.Instance.hasGameToLoad && !ArenaController.Instance)
            {
                prefabs = new List<RE2Weapon>();
                for (int i = 0; i < RE2SaveManager.Instance.savedState.weaponIDs.Length; i++)
                {
                    prefabs.Add(
                        RE2WeaponSystem.Instance.allWeapons[RE2SaveManager.Instance.savedState.weaponIDs[i]]);
                }
                
            }
        }
        private void LoadPrefabs(string p = "")
        {
            if (weapons != null)
            {
                for (int i = 0; i < weapons.Count; i++)
                {
                    // Earlier instances are removed first so a rebuild does not leave stale
                    // children.
                    Destroy(weapons[i].gameObject);
                }

            }

            LoadCurrentWeapons();

            if (p.Length > 0)
            { 
            }

            weapons = new List<RE2Weapon>();


            for (int i = 0; i < prefabs.Count; i++)
            {
                // Null prefab entries are skipped, so weapons can be shorter than prefabs and
                // later indices shift down.
                if (prefabs[i])
                {
                    RE2Weapon _w = Instantiate(prefabs[i]);
                    _w.transform.position = transform.position;
                    _w.transform.parent = transform;
                    // For "11.AK(Clone)" the 0.15 offset is set and then overwritten below;
                    // browning and benelli keep the parent's origin.
                    if (_w.name != "browning(Clone)" && _w.name != "benelli(Clone)")
                        _w.transform.localPosition = new Vector3(0.15f, 0, 0);
                    if (CheckForOwnOffsetWeapon(_w.name))
                    {
                        _w.transform.localPosition = new Vector3(0.18f, 0f, 0.13f);
                    }
                    _w.transform.localRotation = Quaternion.identity;
                    // Every weapon starts hidden; only SwitchWeapon shows one.
                    _w.gameObject.SetActive(false);

                    weapons.Add(_w);

                }
            }

            if (RE2SaveManager.Instance && RE2SaveManager.Instance.hasGameToLoad && !ArenaController.Instance)
            {
                SwitchWeapon(RE2SaveManager.Instance.savedState.weaponCurrentId);
            }
            else
            { 
                // When no weapon was built, indexing weapons[0] throws.
                SwitchWeapon(weapons[0]);
            }
        }

        private bool CheckForOwnOffsetWeapon(string str)
        {
            for (int i = 0; i < ownOffsetWeapons.Length; i++)
            {
                if(str.Contains(ownOffsetWeapons[i])) return true;
            }

            return false;
        }
        
        #endregion

        #region PublicMethods
        /// <summary>
        /// A null target changes nothing. Otherwise the old id moves to lastWeaponId, so switching
        /// from 0 to 2 gives last 0, current 2; a target not in weapons gives -1.
        /// </summary>
        public void SwitchWeapon(RE2Weapon target)
        {
            Debug.Log("Switching Weapon to: " + target);
            if (!target) return;
            if (currentWeapon)
                currentWeapon.gameObject.SetActive(false);
            currentWeapon = target;
            currentWeapon.gameObject.SetActive(true);
            lastWeaponId = currentWeaponId;
            currentWeaponId = weapons.IndexOf(currentWeapon);

        }
        /// <summary>
        /// Ids at or beyond weapons.Count, or pointing at a null slot, are ignored.
        /// </summary>
        public void SwitchWeapon(int id)
        {
            if (weapons.Count > id && weapons[id])
            {
                if (weapons[id].useAble)
                {
                    SwitchWeapon(weapons[id]);
                }
                else
                {
                    // An unusable weapon passes the request to the next index, wrapping from the
                    // end back to 0, so the first usable weapon at or after id gets equipped; with
                    // none usable the current weapon stays.
                    int _id = id + 1;
                    if (_id >= weapons.Count) _id = 0;
                    if (weapons.Exists(w => w && w.useAble))
                        SwitchWeapon(_id);
                }
            }
        }
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            if (instance)
            {
                Destroy(gameObject);
            }
            else instance = this;

            // Hides the legacy ammo chooser whenever this manager wakes.
            if (AmmoChooseLegacy.Instance)
                AmmoChooseLegacy.Instance.gameObject.SetActive(false);
        }
        /// <summary>
        /// Any RE2Weapon in the scene outside this manager's list is destroyed.
        /// </summary>
        private void CheckForDuplicates()
        {
            RE2Weapon[] currentWeaponsObjects = FindObjectsOfType<RE2Weapon>();
            for (int i = 0; i < currentWeaponsObjects.Length; i++)
            {
                if (!weapons.Contains(currentWeaponsObjects[i]))
                {
                    Destroy(currentWeaponsObjects[i].gameObject);
                }
            }
        }
        void Start()
        {
            LoadPrefabs(path);
            // Invoke finds the method by this name, so renaming CheckForDuplicates silently stops
            // the cleanup.
            Invoke("CheckForDuplicates",0.2f);
        }

        void Update()
        {

        }
        #endregion
        public GameObject GetImpact(Transform hitObject)
        {
            // Checks run in order, so a metal-tagged or Car-layer part of an enemy gives the metal
            // effect, not the zombie one.
            if (hitObject.CompareTag("Metal") || hitObject.gameObject.layer == LayerMask.NameToLayer("Car"))
                return this.impactMetal;
            if (hitObject.GetComponentInParent<Zombie>() || hitObject.GetComponentInParent<RE2EnemyBase>())
                return impactZombie;
            return impactOther;
        }
    }
}
