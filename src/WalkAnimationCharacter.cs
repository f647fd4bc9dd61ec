/*
 * Plays walk clips on a camera Animation from InputManager move input while the
 * CharacterController is grounded. It alternates left and right: when a clip ends, the next is
 * cross-faded and the left and right flags swap. Pure forward or back input uses WalkLeft and
 * WalkRight, while sideways input replaces one side with a strafe clip.
 */
using UnityEngine;

public class WalkAnimationCharacter : MonoBehaviour
{
	public static WalkAnimationCharacter Instanse;

	public CharacterController character;
	public Animation anim;


	bool isMoving;
	bool left;
	bool right;
	float inputX;
	float inputY;
	AudioSource audioSourse;


	void CameraAnimations () 
	{

		if (character.isGrounded)
		{
			// Pure forward or back input matches here first; otherwise movement implies nonzero x,
			// so the last branch is reached only for negative x.
			if (isMoving && inputY != 0 && inputX == 0)
			{
				if(left)
				{
					// Swapping the flags makes the next check true, but the clip just started
					// keeps it from playing until that clip ends.
					if (!anim.isPlaying)
					{
						anim.CrossFade("WalkLeft");
						left = false;
						right = true;
					}
				}
					
				if(right)
				{
					if(!anim.isPlaying)
					{
						anim.CrossFade("WalkRight");
						right = false;
						left = true;
					}
				}
			}
			else if (isMoving && inputX >= 0)
			{
				if(left)
				{
					if (!anim.isPlaying)
					{
						anim.CrossFade("WalkLeft");
						left = false;
						right = true;
					}
				}
					
				if(right)
				{
					if(!anim.isPlaying)
					{
						anim.CrossFade("WalkRightStref");
						right = false;
						left = true;
					}
				}
			}
			else if (isMoving && inputX <= 0)
			{
				if(left)
				{
					if (!anim.isPlaying)
					{
						anim.CrossFade("WalkLeftStref");
						left = false;
						right = true;
					}
				}
					
				if(right)
				{
					if(!anim.isPlaying)
					{
						anim.CrossFade("WalkRight");
						right = false;
						left = true;
					}
				}
			}
		}
	}
	

	void Start () 
	{
		Instanse = this;

		anim = GetComponent <Animation>();
		character = GetComponentInParent <CharacterController>();
		audioSourse = GetComponentInParent<AudioSource> ();
		left = true;
		right = false;
	}
	

	void Update () 
	{
		inputX = InputManager.move.x;
		inputY = InputManager.move.y;

		if (inputX != 0 || inputY != 0)
		{
			isMoving = true;

		} 
		else 
		{
			isMoving = false;
		}

		CameraAnimations ();
	}
}
