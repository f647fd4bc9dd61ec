/*
 * Lets the player pick up one Grabable at a time and throw it. Update reads the InputManager grab
 * and fire flags. A grab goes to the InputManager's preset target, or else to whatever the camera
 * ray hits within useDistance. The next grab or fire press, or the player's death, ends it. A grab
 * hides the weapon controller object; a release shows it again only if the player is alive.
 * lastTimeGrabbed plus delay gates both starting and ending, so a single press cannot grab and
 * release at once.
 */
using UnityEngine;
using RE2WeaponSystem;
using RE2Utility;

public class GrabController : UseController {
	/// <summary>
	/// Set by the first instance to run Start; any later instance destroys its own component.
	/// </summary>
	public static GrabController Instance;

	/// <summary>
	/// Time since level load of the last grab start or release, compared with delay in Update.
	/// </summary>
	private float lastTimeGrabbed = 0;

	public Transform grabableMount;
	public Grabable currentGrabable;

	private GameObject weaponController;

	private float delay = 0.5f;
	private static float throwForce = 3f;

	protected override void Start() {
		if (Instance) {
			Destroy(this);
			return;
		}

		Instance = this;

		base.Start();

		// Falls back to AmmoChooseLegacy's object when no RE2WeaponManager instance exists; this
		// is the object that grabbing hides and shows.
		weaponController = RE2WeaponManager.instance ? RE2WeaponManager.instance.gameObject : AmmoChooseLegacy.Instance.gameObject;
	}

	protected override void Update() {
		base.Update();

		if (currentGrabable) {
			if (InputManager.grab || InputManager.fire) {
				// The target is cleared while holding, so a target set during the hold is not
				// grabbed right after release.
				InputManager.grabTarget = null;
				if (Time.timeSinceLevelLoad > lastTimeGrabbed + delay) {
					EndGrab();
				}
			}
		} else {
			if (InputManager.grab && Time.timeSinceLevelLoad > lastTimeGrabbed + delay) {
				if (InputManager.grabTarget) {
					BeginGrab(InputManager.grabTarget);
					InputManager.grabTarget = null;
				} else {
					BeginGrab();
				}
			}
		}

		// EndGrab does nothing once currentGrabable is null, and ShowWeapons keeps the weapons
		// hidden while the player is dead.
		if (!PlayerHealth.Instance.Alive) {
			EndGrab();
		}
	}

	private void BeginGrab() {
		if (!Camera.main) {
			return;
		}
		Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, useDistance)) {
			// GetComponentInParent lets a hit on a child collider resolve to its Grabable; the ray
			// length is useDistance from UseController.
			var grabable = hit.transform.GetComponentInParent<Grabable>();
			if (grabable) {
				lastTimeGrabbed = Time.timeSinceLevelLoad;
				currentGrabable = grabable;
				currentGrabable.OnBeginGrab(grabableMount);
				HideWeapons();
			}
		}
	}

	private void BeginGrab(Grabable grabable) {
		// Here distance is measured from this controller's transform, not from the camera.
		if (grabable && Vector3.Distance(grabable.transform.position, transform.position) < useDistance) {
			lastTimeGrabbed = Time.timeSinceLevelLoad;
			currentGrabable = grabable;
			currentGrabable.OnBeginGrab(grabableMount);
			HideWeapons();
		}
	}

	private Grabable GetNearestGrabable(Grabable[] grabs) {
		Transform[] tArray = new Transform[grabs.Length];
		for (int i = 0; i < tArray.Length; i++) {
			tArray[i] = grabs[i].transform;
		}
		RE2TransformUtils.SortTransforms(ref tArray, PlayerHealth.Instance.transform);
		if (Vector3.Distance(PlayerHealth.Instance.transform.position, tArray[0].position) < useDistance) {
			return (tArray[0].GetComponent<Grabable>());
		}
		return null;
	}

	private void EndGrab() {
		if (currentGrabable) {
			lastTimeGrabbed = Time.timeSinceLevelLoad;
			// Throw velocity is forward times 3, e.g. forward (0,0,1) gives (0,0,3).
			currentGrabable.OnEndGrab(transform.forward * throwForce);
			currentGrabable = null;
			ShowWeapons(); 
			// Fire input stays off for 0.5 s after any release, including one caused by the fire
			// button itself.
			InputManager.Instance.DisableFireButtonTemporary(0.5f);
		}
	}

	private void HideWeapons() {
		weaponController.SetActive(false);
	}

	private void ShowWeapons() {
		if (PlayerHealth.Instance.Alive) {
			weaponController.SetActive(true);
		}
	}
}
