using UnityEngine;

/// <summary>
/// Button that sends functionName to target when clicked, like NGUI's UIButtonMessage, but passes
/// param instead of the button. With no param the button's own GameObject is passed, as
/// UIButtonMessage does; receivers may also take no argument.
/// </summary>
public class UIButtonMessageParam : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public string param;

	void OnClick()
	{
		// Disabled components still receive OnClick through SendMessage.
		if(!enabled || string.IsNullOrEmpty(functionName))
			return;
		
		GameObject go = target != null ? target : gameObject;
		if(string.IsNullOrEmpty(param))
			go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		else
			go.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}
}
