/*
 * Moves a CharacterController each frame from InputManager values: aim x turns the body around its
 * up axis, ground input sets horizontal velocity, and vertical velocity rises during a timed jump
 * window or otherwise falls by gravity. The frame's displacement also drives footstep sounds.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour
{
	public static CharacterControl Instanse;

	CharacterController controller;

	public float speed;
	public float mouseRotateX = 0.0F;
	public float rotationRateMouse;
	public float gravity = 20F;
	public float jumpHeight;

	float stepLastTime;
	float stepDelay = 0.3f;

	private Vector3 moveDirection = Vector3.zero; 
	bool isJumping = false;
	float jumpStart;
	float jumpLength = .5f;

	void Awake()
	{
		Instanse = this;
		controller = GetComponent<CharacterController>();
	}

	void Update()
	{
		if (Application.isEditor)
		{
		
			if (Input.GetKey (KeyCode.LeftShift)) {
				speed = 60;
			}
			else
			{
				speed = 6;
			}
		}

		// Space is read only in the editor; being grounded starts the timed rise, while
		// InputManager.canJump separately adds an instant upward Move of jumpHeight.
		if (Application.isEditor && Input.GetKeyDown (KeyCode.Space)) 
		{
			if (controller.isGrounded)
			{

				isJumping = true;
				jumpStart = Time.timeSinceLevelLoad;
			}

			if (InputManager.canJump)
			{
				Jump();
			}
		}

		mouseRotateX = InputManager.aim.x;
		transform.RotateAround (transform.position, transform.up, mouseRotateX * rotationRateMouse);

		// Velocity is rebuilt only on the ground, so in the air the last ground direction and
		// speed carry on.
		if (controller.isGrounded)
		{
			moveDirection = new Vector3(InputManager.move.x, 0, InputManager.move.y);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed;
		}

		// For jumpLength (0.5 s) y grows by jumpHeight per second with no gravity; after that
		// gravity of 20 per second takes over.
		if (isJumping)
		{
			if (Time.timeSinceLevelLoad < jumpStart + jumpLength)
			{
				moveDirection.y +=  jumpHeight * Time.deltaTime;
			}
			else
			{
				isJumping = false;
			}
		}
		else
		{
			moveDirection.y -= gravity * Time.deltaTime;
		}

		/*http://docs.unity3d.com/ScriptReference/CharacterController.Move.html*/
		controller.Move (moveDirection * Time.deltaTime);


		UpdateSounds (moveDirection * Time.deltaTime);
	}

	public void Jump()
	{
		controller.Move (Vector3.up * jumpHeight);
	}


	void UpdateSounds(Vector3 dir)
	{
		// A step plays at most once per stepDelay (0.3 s) and only with nonzero horizontal
		// displacement; the timer resets even when standing still.
		if (Time.timeSinceLevelLoad > stepLastTime + stepDelay) 
		{
			stepLastTime = Time.timeSinceLevelLoad;
			if (new Vector3(dir.x, 0, dir.z).sqrMagnitude > 0)
			{
				SoundManager.Instance.PlaySteps();
			}
		}
	}
}
