/*
 * Sends the stored player name to the server from a GameObject it owns. UpdateName and
 * UpdateNameAfterPurchase each create a persistent GameObject, attach NamePoster and start the
 * coroutine. The coroutine posts the trimmed name with the user id, bundle and token, then
 * destroys the object. Only the purchase variant parses the reply into NameReply and shows a
 * result to the user.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class NameReply
{
	public bool changeName;
	public int changeNameBought;
	public string Error;
}

public class NamePoster : MonoBehaviour {
	
	private bool purchased;
	
	public static void UpdateName()
	{
		var gameObject = new GameObject("NamePoster");
		// DontDestroyOnLoad keeps the object, and with it the running coroutine, alive across
		// scene loads until the coroutine destroys it.
		DontDestroyOnLoad(gameObject);
		NamePoster poster = gameObject.AddComponent<NamePoster>();
		poster.updateName();
	}
	
	public static void UpdateNameAfterPurchase()
	{
		var gameObject = new GameObject("UpdateNameAfterPurchase");
		DontDestroyOnLoad(gameObject);
		NamePoster poster = gameObject.AddComponent<NamePoster>();
		// Set before updateName runs, so the coroutine already sees the flag when it checks it
		// after the request.
		poster.purchased = true;
		poster.updateName();
	}
	
	private void updateName()
	{
		StartCoroutine(_updateName());
	}
	
	private IEnumerator _updateName()
	{
		string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
		if(!string.IsNullOrEmpty(playerName))
		{
			playerName = playerName.Trim();
		}
		
		// An empty name or the word player in any case ends the coroutine without a request; for
		// example, " Player " trims to "Player" and is rejected.
		if (string.IsNullOrEmpty(playerName) || playerName.ToLower().Equals("player"))
		{
			Debug.LogError("update name is closed");
			Destroy(this.gameObject);
			yield break;
		}
		
		Debug.Log("Update name to " + playerName + " of user " + ConfigFile.UserId);
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("name", playerName);
		form.AddField("token", ConfigFile.UserToken);
		
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "update_name.jsp", form);
		
		yield return www;
		
		if (string.IsNullOrEmpty(www.error))
		{
			if(purchased)
			{
                Debug.Log("Name Reply : " + www.text);
				// The whole reply text is parsed here. Both unlock values are copied before Error
				// is checked, so they update even when the server returns an error.
				var reply = JsonMapper.ToObject<NameReply>(www.text);
				ToggleUnlockButton.ChangeName = reply.changeName;
				ToggleUnlockButton.ChangeNameBought = reply.changeNameBought;
				
				if (string.IsNullOrEmpty(reply.Error))
				{
					GuiManager.ShowNameSuccessfullyUpdated();	
				}
				else
				{
					GuiManager.ShowCustomLabelMesasge(reply.Error);
				}
			}
			else
			{
				Debug.LogError("Not purshased");
			}
		} 
		else 
		{
			Debug.LogError("Failed To update name " + www.error);
			// The network error is shown to the user only in the purchase flow.
			if(purchased)
			{
				 GuiManager.ShowCustomLabelMesasge(www.error);				
			}
		}

		Destroy(this.gameObject);
	}
}
