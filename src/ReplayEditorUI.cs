using UnityEngine;

/// <summary>
/// Empty component with no behaviour on Start or Update.
/// </summary>
public class ReplayEditorUI : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
