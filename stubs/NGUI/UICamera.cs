// Stand-in for NGUI's UICamera (NGUI is not available here): it keeps the selected object and tells the old and the new one OnSelect(bool). The host sends the input events (OnClick, OnPress...) itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (mSelected != null) mSelected.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
