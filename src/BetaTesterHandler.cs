/*
 * Checks whether the signed-in player is a beta tester, and stays alive across scene loads. It
 * acts on each NetworkChecker sign-in event, but only while ConfigFile.BetaTesters is set. When
 * the user is authenticated, it shows a connecting indicator and starts CheckTester. CheckTester
 * waits for a user ID, posts identity and bundle fields to the verification server, and stores the
 * reply in the static authorized flag. Any refusal or error opens a message whose only button
 * quits the app. MAC address helpers read the address through Android's Wi-Fi service, then fall
 * back to .NET network interfaces.
 */
using UnityEngine;

/// <summary>
/// Shape of the JSON reply that LitJson maps field by field.
/// </summary>
public class TesterReply{
	public bool is_tester;
	public string error;
}

public class BetaTesterHandler : MonoBehaviour
{
	/// <summary>
	/// Set only from a reply that parses and has no error. It keeps its earlier value after
	/// transport or server errors.
	/// </summary>
	public  static bool		authorized;

	private AndroidJavaObject mWiFiManager;
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void OnEnable()
	{
		// The subscription follows the enabled state, so a disabled handler ignores sign-in
		// events.
		NetworkChecker.SignInCallBack += OnSignIn;
	}
	
	void OnDisable()
	{
		NetworkChecker.SignInCallBack -= OnSignIn;
	}
	
	void OnSignIn()
	{
		if (!ConfigFile.BetaTesters)
			return;
		Debug.Log("BetaTesterHandler -> OnSignIn");
		
		if (Social.localUser.authenticated)
		{
			GuiManager.ShowConnectingToServer(gameObject);
			StartCoroutine (CheckTester());
		}
		else
		{
			Debug.Log("failed to Authenticate ");
			GuiManager.ShowBetaTestersMessage(gameObject, "Not Logged In", "You must login to play this game", "OnQuit", "Quit");
		}
	}

	System.Collections.IEnumerator CheckTester()
	{
		// Polls every 0.1 seconds with no timeout, so the request is never sent if no ID is
		// assigned.
		while (!ConfigFile.UserIDAssigned)
			yield return new WaitForSeconds(0.1f);
		
		
		WWWForm form = new WWWForm();
		
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);

		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("bundle_version", GameConfig.bundleVersion);		
		
		string		platform = string.Empty;
		platform = "android";
		
    	form.AddField ("platform", platform);
		form.AddField ("deviceID", ConfigFile.deviceUniqueIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "check_tester.jsp", form);
		yield return www;
		
		// Dismissed before branching, so every outcome removes the connecting indicator shown in
		// OnSignIn.
		GuiManager.DestroyLastProgress();

		if (string.IsNullOrEmpty(www.error))
		{
			TesterReply tr = LitJson.JsonMapper.ToObject<TesterReply>(www.text);
			if (string.IsNullOrEmpty(tr.error))
			{
				authorized = tr.is_tester;
				if (!tr.is_tester)
				{
					string title = "Player Not Authorized!";
					string msg = "Please take a screenshot and email it to [fff000]info@gamestudio.example.";
					msg+= "[ffffff]\nId : " + ConfigFile.UserId;
					msg+= "\nDevice : " + ConfigFile.deviceUniqueIdentifier;
					
					GuiManager.ShowBetaTestersMessage(gameObject, title, msg, "OnQuit", "Quit");
				}
			}
			else
			{
				// Server-reported error, shown with the user ID as the title.
				GuiManager.ShowBetaTestersMessage(gameObject, ConfigFile.UserId, tr.error, "OnQuit", "Quit");
			}
		}
		else
		{
			GuiManager.ShowBetaTestersMessage(gameObject, ConfigFile.UserId, www.error, "OnQuit", "Quit");
		}
	}
	
	/// <summary>
	/// Named as the button callback in every ShowBetaTestersMessage call here.
	/// </summary>
	void OnQuit()
	{
		Application.Quit();
	}
	
	string GetMacAddress()
	{
		try {
			// An empty Android result falls back to the .NET lookup. Any exception is logged and
			// gives an empty string.
			string macAddress = ReturnMacAddressAndroid();
			if (string.IsNullOrEmpty(macAddress))
				macAddress = ReturnMacAddress();
			return macAddress;
		}
		catch(System.Exception e) {
            Debug.LogException(e);
        }
		return string.Empty;
	}
	
	string ReturnMacAddressAndroid()
	{
		string macAddress = string.Empty;
		// The Wi-Fi system service is looked up through the current Unity activity on the first
		// call only, then cached in mWiFiManager.
		if (mWiFiManager == null)
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
         		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					mWiFiManager = jo.Call<AndroidJavaObject>("getSystemService", "wifi");
				}
			}
		}
		
		AndroidJavaObject objConnectionInfo = mWiFiManager.Call<AndroidJavaObject> ("getConnectionInfo");
		macAddress = objConnectionInfo.Call<string> ("getMacAddress");	
		return macAddress;
	}
	
	string ReturnMacAddress()
	{	
		string macAddress = string.Empty;
		System.Net.NetworkInformation.NetworkInterface[] nets =  System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
		int hashCode = 0;
		// Returns the first interface whose physical address prints as non-empty. Interface order
		// decides which one that is.
		foreach(System.Net.NetworkInformation.NetworkInterface netwokInterface in nets)
		{
			System.Net.NetworkInformation.PhysicalAddress address = netwokInterface.GetPhysicalAddress();
			if (address.ToString() != string.Empty)
			{
				macAddress = address.ToString();
				return macAddress;
			}
		}
		return string.Empty;
	}
}
