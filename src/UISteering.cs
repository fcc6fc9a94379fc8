using UnityEngine;

/// <summary>
/// On-screen steering wheel. A horizontal drag turns the wheel up to maxAngle either way and sends
/// turnFunction(-1 to 1, right positive) to target; letting go turns it back to the centre.
/// </summary>
public class UISteering : MonoBehaviour
{
	public Transform wheel;
	public float maxAngle = 90f;
	public float degreesPerPixel = 0.5f;
	public GameObject target;
	public string turnFunction = "doTurn";

	private float angle = 0f;

	void OnPress(bool isPressed)
	{
		if(!isPressed)
			SetAngle(0f);
	}

	void OnDrag(Vector2 delta)
	{
		if(!enabled)
			return;
		SetAngle(angle - delta.x * degreesPerPixel);
	}

	private void SetAngle(float a)
	{
		angle = Mathf.Clamp(a, -maxAngle, maxAngle);
		if(wheel)
			wheel.localEulerAngles = new Vector3(0f, 0f, angle);
		
		if(target != null && maxAngle > 0f)
			target.SendMessage(turnFunction, -angle / maxAngle, SendMessageOptions.DontRequireReceiver);
	}
}
