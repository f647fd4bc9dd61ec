/*
 * Drives an NPC along a NavMesh path by writing Rigidbody velocity directly, while its carving
 * NavMeshObstacle cuts it out of the mesh. Initialze sets up the collider, a gravity-free
 * Rigidbody that can only yaw, and a capsule obstacle. GoToTarget starts the ReachTarget
 * coroutine, which computes a path to a target transform, walks its corners by turning and then
 * moving, repaths, and calls back on arrival. Update adds hand-made gravity into tmpVelocity each
 * frame while alive. Die and ForceStop halt the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(NavMeshObstacle))]
public class NavMeshWalker : NPC
{
	[Header("NavMeshWalker")]
	public LayerMask isGroundCheckingMask;
	public Transform tForm;

	protected Rigidbody rb;

	protected NavMeshObstacle nmo;
	protected float stoppingDistance;

	protected Collider mainCollider;

	protected bool grounded = false;

	protected Vector3 destination;
	protected Transform destinationTForm;
	protected Vector3 nextWayPoint;
	protected Vector3 lastWayPoint;
	protected float aimRotation;
	protected NavMeshPath nmPath;
	protected Coroutine reachTarget;

	protected Vector3 tmpVelocity;
	/// <summary>
	/// The rigidbody is written only when the value changes.
	/// </summary>
	protected Vector3 Velocity {
		get {
			return velocity;
		}
		set {
			if (value != velocity) {
				velocity = value;

				if (rb) {
					rb.velocity = velocity;
				}
			}
		}
	}
	protected Vector3 velocity;

	private bool moving = false;
	/// <summary>
	/// isKinematic is written on every set, even when moving is unchanged; a stopped walker is
	/// kinematic, so forces do not push it.
	/// </summary>
	protected bool Moving {
		get {
			return moving;
		}
		set {
			if (moving != value) {
				moving = value;
			}

			if (rb) {
				rb.isKinematic = !moving;
			}
		}
	}

	protected Vector3 eulerRotation;

	protected override void Initialze() {
		base.Initialze();
		// Continues only if the base left inited true; inited is then cleared and recomputed from
		// this class's components.
		if (!inited) {
			return;
		}

		inited = false;

		eulerRotation = Vector3.zero;

		nmPath = new NavMeshPath();

		tForm = gameObject.GetComponent<Transform>();

		mainCollider = gameObject.GetComponent<Collider>();
		if (mainCollider) {
			mainCollider.enabled = true;
		}
		
		rb = gameObject.GetComponent<Rigidbody>();
		if (rb) {
			// Gravity is off because ApplyGravity integrates it into tmpVelocity; only Y rotation
			// stays free so Turn can yaw.
			rb.useGravity = false;
			rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			rb.maxDepenetrationVelocity = 0.1f;
		}

		nmo = gameObject.GetComponent<NavMeshObstacle>();
		if (nmo) {
			nmo.shape = NavMeshObstacleShape.Capsule;
			// A capsule 2 tall centred 1 up spans from the pivot at the feet to head height.
			nmo.center = new Vector3(0f, 1f, 0f);
			nmo.radius = 0.1f;
			nmo.height = 2f;
			nmo.carving = true;
		}

		// A missing collider, rigidbody or obstacle leaves inited false.
		inited = nmo && rb && mainCollider;
	}
	protected override void Awake() {
		base.Awake();
	}
	protected override void Start() {
		base.Start();
	}
	protected override void Update() {
		base.Update();
		if (alive) {
			ApplyGravity();
		}
	}
	protected override void FixedUpdate() {
		base.FixedUpdate();
	}
	protected override void OnAnimatorMove() {
		base.OnAnimatorMove();
	}
	public override void Die() {
		// The coroutine is stopped first so it no longer writes velocity; kinematic plus FreezeAll
		// then pins the body.
		ForceStop();
		mainCollider.enabled = false;
		rb.isKinematic = true;
		rb.constraints = RigidbodyConstraints.FreezeAll;
		base.Die();
	}
	#region Event Memebers
	protected override void SubscribeEvents() {
		base.SubscribeEvents();
	}
	protected override void UnsubscribeEvents() {
		base.UnsubscribeEvents();
	}
	#endregion

	protected void ApplyGravity() {
		if (IsGrounded()) {
			tmpVelocity.y = 0f;
		} else {
			// Falling accumulates, e.g. 0.5 s airborne at gravity -9.81 gives a y velocity of
			// about -4.9.
			tmpVelocity.y += Physics.gravity.y * Time.deltaTime;
		}
		Velocity = tmpVelocity;
	}

	protected void GoToTarget(Action Callback, Transform target, float stopDistance = 0f) {
		destinationTForm = target;
		destination = destinationTForm.position;
		stoppingDistance = stopDistance;
		// While a walk is running, later calls only retarget destination and stop distance, which
		// the loop reads each frame.
		if (!Moving) {
			reachTarget = StartCoroutine(ReachTarget(Callback));
		}
	}

	protected IEnumerator ReachTarget(Action callback) {

		Moving = true;

		var pathArr = new Vector3 [1];
		List<Vector3> pathList = new List<Vector3>();
		int WPNumber = 0;
		bool needRefindPath = true;
		
		var nextRefindPath = 0f;
		while ((destination - tForm.position).magnitude > stoppingDistance  && alive) {
			// Retries once per physics step while the fresh path is PathInvalid, e.g. when
			// CalculatePath fails.
			while (needRefindPath || nmPath == null || nmPath.status == NavMeshPathStatus.PathInvalid) {
				needRefindPath = false;
				nmPath = new NavMeshPath();
				if (NavMesh.CalculatePath(tForm.position, destinationTForm.position, NavMesh.AllAreas, nmPath)) {
					pathArr = nmPath.corners;
					WPNumber = 0;
					nextWayPoint = pathArr[WPNumber];
				} else {
					Debugger.Inst.Log(name + " Can't find Path");
				}

				yield return new WaitForFixedUpdate();
			}

			// A corner within 0.5 counts as reached; Move runs only once Turn reports facing it.
			if ((nextWayPoint - tForm.position).magnitude > 0.5f) {
				if (Turn(Quaternion.LookRotation(nextWayPoint - tForm.position, Vector3.up).eulerAngles.y)) {
					Move();
				}
			} else {
				WPNumber++;
				// After the last corner, nextWayPoint stays on it until the distance check ends
				// the loop or a repath replaces it.
				if (WPNumber < pathArr.Length) {
					nextWayPoint = pathArr[WPNumber];
				}
			}

			// Repaths when the walker is closer than ten times the target's drift since the last
			// sample, or once per second. Example: drift 0.2, distance 1.5, 1.5 < 2 triggers a
			// repath.
			if ((destinationTForm.position - tForm.position).magnitude < (destination - destinationTForm.position).magnitude * 10f || nextRefindPath < Time.time) {
				needRefindPath = true;
				nextRefindPath = Time.time + 1f;
				destination = destinationTForm.position;
			}

			yield return null;
		}

		nmPath = null;
		Stop();
		Moving = false;

		// Runs on arrival or on death; ForceStop skips it by killing the coroutine.
		callback();

		yield return null;
	}

	private bool IsGrounded() {
		// grounded uses a short linecast of 0.1 up and 0.1 down against the mask; the 1-unit
		// linecast on all layers snaps the height to surfaces tagged Location.
		grounded = Physics.Linecast(tForm.position + (Vector3.up * 0.1f), tForm.position + (Vector3.down * 0.1f), isGroundCheckingMask.value);
		RaycastHit hit;
		if (Physics.Linecast(tForm.position + Vector3.up, tForm.position - Vector3.up, out hit)) {
			if (hit.transform.CompareTag("Location")) {
				var pos = new Vector3(transform.position.x, hit.point.y, transform.position.z);
				transform.position = pos;
			}
		}
		return grounded;
	}

	protected void Stop() {
		Moving = false;
		Velocity = Vector3.zero;
	}

	protected void ForceStop() {
		if (reachTarget != null) {
			StopCoroutine(reachTarget);
		}
		Stop();
	}

	protected void Move() {
		Velocity = tmpVelocity;
	}

	protected virtual bool Turn(float aimRotation) {
		// With t = 1, Lerp returns aimRotation, so the turn is instant; the result compares the
		// signed yaw difference against 0.1.
		eulerRotation.y = Mathf.Lerp(tForm.rotation.eulerAngles.y, aimRotation, 1f);
		tForm.rotation = Quaternion.Euler(eulerRotation);
		return tForm.rotation.eulerAngles.y - aimRotation < 0.1f;
	}

	private void DebugPath() {
		// Draws each consecutive pair of path corners as a red segment.
		if (nmPath != null) {
			bool isFirstWP = true;
			var lastWP = Vector3.zero;
			foreach (var wayPoint in nmPath.corners) {
				if (isFirstWP) {
					isFirstWP = false;
					lastWP = wayPoint;
				} else {
					Debugger.Inst.Line(lastWP, wayPoint, Color.red, 0.1f, true);
					lastWP = wayPoint;
				}
			}
		}
	}
}
