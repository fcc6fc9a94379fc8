using UnityEngine;

/// <summary>
/// On-screen stick. Dragging moves the thumb within radius; the stick position (-1 to 1 on each
/// axis) goes to target as turnFunction(x), and as accelerateFunction(y) when pushed up or
/// reverseFunction(-y) when pulled down. Letting go centres the stick.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public Transform thumb;
	public float radius = 50f;
	public GameObject target;
	public string turnFunction = "doTurn";
	public string accelerateFunction = "doAccelerate";
	public string reverseFunction = "doReverse";

	private Vector2 position = Vector2.zero;

	void OnPress(bool isPressed)
	{
		if(!isPressed)
			SetPosition(Vector2.zero);
	}

	void OnDrag(Vector2 delta)
	{
		if(!enabled || radius <= 0f)
			return;
		SetPosition(position + delta / radius);
	}

	private void SetPosition(Vector2 p)
	{
		position = Vector2.ClampMagnitude(p, 1f);
		if(thumb)
			thumb.localPosition = new Vector3(position.x * radius, position.y * radius, 0f);
		
		if(target == null)
			return;
		target.SendMessage(turnFunction, position.x, SendMessageOptions.DontRequireReceiver);
		target.SendMessage(accelerateFunction, Mathf.Max(position.y, 0f), SendMessageOptions.DontRequireReceiver);
		target.SendMessage(reverseFunction, Mathf.Max(-position.y, 0f), SendMessageOptions.DontRequireReceiver);
	}
}
