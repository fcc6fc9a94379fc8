// Stand-in for NGUI's UIToggle as modified in this project (a State property); NGUI is not available here. The owner sets and reads the state; its check mark, if any, follows it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public UIWidget checkmark;

	[SerializeField] bool mState;

	public bool State
	{
		get { return mState; }
		set
		{
			mState = value;
			if (checkmark != null) checkmark.enabled = value;
		}
	}

	void Start()
	{
		if (checkmark != null) checkmark.enabled = mState;
	}
}
