using System.Linq;
using UnityEngine;

/// <summary> Drives the level as a player would: input only, a frame at a time. </summary>
public static class Play
{
	public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

	/// <summary> Turns the player to face the yaw through the "Mouse X" axis, in one frame. </summary>
	public static void Turn(float yaw)
	{
		float delta = ((yaw - Player.transform.eulerAngles.y) % 360f + 540f) % 360f - 180f;
		Hold("Mouse X", delta / Player.GetComponent<MouseLook>().sensitivityX, 1);
	}

	/// <summary> The host's physics: the player is lifted, falls and lands. </summary>
	public static void Fall()
	{
		CharacterController body = Player.GetComponent<CharacterController>();
		body.transform.position += Vector3.up * 6f;
		body.isGrounded = false;
		Host.Step();
		body.transform.position -= Vector3.up * 6f;
		body.isGrounded = true;
		Host.Step();
	}

	public static void Hold(string axis, float value, int frames)
	{
		Host.Axis(axis, value);
		Host.Step(frames);
		Host.Axis(axis, 0f);
	}

	public static void Press(KeyCode key)
	{
		Host.Key(key, true);
		Host.Step();
		Host.Key(key, false);
		Host.Step();
	}

	public static void Click(int button)
	{
		Host.Mouse(button, true);
		Host.Step();
		Host.Mouse(button, false);
		Host.Step();
	}

	/// <summary> Clicks the middle of the GUI button with that text, as drawn in the last frame, and
	/// lets the next frame show the result. </summary>
	public static void ClickButton(string text)
	{
		Rect r = Host.Drawn.First(d => d.kind == "Button" && d.text == text).rect;
		Host.Click(r.x + r.width / 2f, r.y + r.height / 2f);
		Host.Step(2);
	}
}
