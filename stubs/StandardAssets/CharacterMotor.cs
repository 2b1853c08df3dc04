// Replacement for Unity's Standard Assets CharacterMotor, written from its callers here: the speed
// caps, jumping switch and control flags they set, and a plain move of the CharacterController from
// the Horizontal/Vertical axes in the player's facing.
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	[System.Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 10f;
		public float maxSidewaysSpeed = 10f;
		public float maxBackwardsSpeed = 10f;
	}

	[System.Serializable]
	public class CharacterMotorJumping
	{
		public bool enabled = true;
	}

	public bool canControl = true;
	public bool inputJump;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();

	void Update()
	{
		if (!canControl)
		{
			return;
		}
		float side = Input.GetAxis("Horizontal") * movement.maxSidewaysSpeed;
		float ahead = Input.GetAxis("Vertical");
		ahead *= ahead > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		GetComponent<CharacterController>().Move(transform.TransformDirection(side, 0f, ahead) * Time.deltaTime);
	}
}
