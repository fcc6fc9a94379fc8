using UnityEngine;

/// <summary>
/// Watches the screen aspect ratio. fix() takes the current aspect and tells the onLayoutChanged
/// listeners; it runs on Start, whenever the aspect changes, and when callers ask after changing
/// which elements are shown.
/// </summary>
public class UILayout : MonoBehaviour
{
	public event System.Action<float> onLayoutChanged;

	private float aspect = 0f;

	void Start()
	{
		fix();
	}

	void Update()
	{
		if(Screen.height > 0 && !Mathf.Approximately(aspect, (float)Screen.width / Screen.height))
			fix();
	}

	public void fix()
	{
		if(Screen.height > 0)
			aspect = (float)Screen.width / Screen.height;
		
		if(onLayoutChanged != null)
			onLayoutChanged(aspect);
	}
}
