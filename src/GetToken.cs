using UnityEngine;
using System.Collections;

/// <summary>
/// Sits beside NetworkChecker. After each sign-in it takes the platform's id token into
/// ConfigFile.UserToken, which the id verification (verify_id.jsp) and the uploads send.
/// </summary>
public class GetToken : MonoBehaviour
{
	void OnEnable()
	{
		NetworkChecker.SignInCallBack += OnSignIn;
	}

	void OnDisable()
	{
		NetworkChecker.SignInCallBack -= OnSignIn;
	}

	public void OnSignIn()
	{
		StopCoroutine("WaitToken");
		if (Social.localUser.authenticated)
			StartCoroutine("WaitToken");
	}

	IEnumerator WaitToken()
	{
		// The platform hands the token over a little after the sign-in.
		while (Social.localUser.authenticated)
		{
			string token = GooglePlayGames.PlayGamesPlatform.Instance.GetIdToken();
			if (!string.IsNullOrEmpty(token))
			{
				ConfigFile.UserToken = token;
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
