/*
 * One element of a message dialog: a message, one of two buttons, an extra, an icon or an input
 * field. Setting Text stores the string and also pushes it to the first UILabelDynamic found under
 * the element.
 */
using UnityEngine;

public class message_button_element : MonoBehaviour {
	
	public enum ElementType {
		Message,
		Button1,
		Button2,
		Extra,
		Icon,
		InputField
	}
	
	public ElementType type = ElementType.Message;
	
	private string text;
	
	[HideInInspector]
	public GameObject sender;
	public string command = string.Empty;
	
	[HideInInspector]
	public string Text {
		get {
			return text;
		}
		set {
			text = value;
			UILabelDynamic label = gameObject.GetComponentInChildren<UILabelDynamic>();
			if(label != null) {
				label.TextKey = text;
			}
		}
	}
	
    public void OnEnable()
    {
        Debug.Log("Enabled");
    }
	
	
	private void OnPress(bool isPressed)
	{		
		if(isPressed)
		{
			if(command != string.Empty)
			{
				// Buttons send their command with no argument to the sender.
				if(type == ElementType.Button1 || type == ElementType.Button2)
				{
					if(sender != null)
					{
						sender.SendMessage(command);
					}
				}
			}
			
			if(command != string.Empty && type == ElementType.InputField)
			{
				if(sender != null)
				{
					// Input fields send the text last set through Text, not what the label shows
					// now.
					sender.SendMessage(command, text);
				}
			}
		}
		
		// Runs on both press and release and for every element type, so any touch on an element
		// closes the message.
		GuiManager.DestroyOkMessage();
	}
}  
