/*
 * UserDataIsChanged sends OnUserDataChanged to every component on this GameObject; the empty
 * handler here guarantees a receiver.
 */
using UnityEngine;

public class UserDataCallBack : MonoBehaviour {

	void Start () {
	
	}
	
	public void UserDataIsChanged()
	{
		gameObject.SendMessage("OnUserDataChanged");
	}

	void OnUserDataChanged()
    {

    }
}
