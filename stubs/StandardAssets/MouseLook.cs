// Replacement for Unity's Standard Assets MouseLook, written from its callers here: while enabled it
// turns its transform by "Mouse X" and/or tilts it by "Mouse Y" (clamped), as axes says.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	float tilt;

	void Update()
	{
		if (axes != RotationAxes.MouseY)
		{
			transform.Rotate(0f, Input.GetAxis("Mouse X") * sensitivityX, 0f);
		}
		if (axes != RotationAxes.MouseX)
		{
			tilt = Mathf.Clamp(tilt + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-tilt, transform.localEulerAngles.y, 0f);
		}
	}
}
