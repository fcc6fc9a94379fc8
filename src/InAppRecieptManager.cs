using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Talks to the in-app verification server: session tokens that vouch for the player and the car
/// in multiplayer (the room host checks each joining player's one), and the purchase receipts.
/// </summary>
public class InAppRecieptManager : MonoBehaviour
{
	public static InAppRecieptManager Instance;
	public static bool IsInAppVerificationEnabled;

	public List<GooglePurchase> reciepts;
	/// <summary>
	/// The coin prices of the virtual-market products, when the server has given them.
	/// </summary>
	public List<VMPrice> ProductPriceFromServer;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The requests run on the instance; one is made when the scene has none.
	/// </summary>
	static InAppRecieptManager Runner
	{
		get
		{
			if (Instance == null)
			{
				GameObject go = new GameObject("InAppRecieptManager");
				DontDestroyOnLoad(go);
				go.AddComponent<InAppRecieptManager>();
			}
			return Instance;
		}
	}

	/// <summary>
	/// Asks a session token for the selected car on track; target gets method(TokenReply).
	/// </summary>
	public static void GiveMeToken(GameObject target, string method, string track)
	{
		Runner.StartCoroutine(_GiveMeToken(TokenForm(track), target, method));
	}

	/// <summary>
	/// The same request; done gets the reply.
	/// </summary>
	public static void GiveMeToken(System.Action<TokenReply> done, string track)
	{
		Runner.StartCoroutine(_GiveMeToken(TokenForm(track), null, null, done));
	}

	static WWWForm TokenForm(string track)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("track", track);
		form.AddField("car", CarInformations.GetSelectedCarID());
		return form;
	}

	static IEnumerator _GiveMeToken(WWWForm form, GameObject target, string method, System.Action<TokenReply> done = null)
	{
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_token.jsp", form);
		yield return www;
		TokenReply reply;
		if (string.IsNullOrEmpty(www.error))
			reply = LitJson.JsonMapper.ToObject<TokenReply>(www.text);
		else
			reply = new TokenReply { Error = www.error };
		if (target != null)
			target.SendMessage(method, reply);
		if (done != null)
			done(reply);
	}

	/// <summary>
	/// Fetches the coin prices of the virtual-market products into ProductPriceFromServer; on an
	/// error the list keeps what it had.
	/// </summary>
	public static void GetProductPrices()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		Runner.StartCoroutine(Runner._GetProductPrices(form));
	}

	IEnumerator _GetProductPrices(WWWForm form)
	{
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_product_price.jsp", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			ProductPriceFromServer = LitJson.JsonMapper.ToObject<List<VMPrice>>(www.text);
		else
			Debug.LogError("GetProductPrices : " + www.error);
	}

	/// <summary>
	/// The club purchase is used up by the club made with it; another club has to be bought again.
	/// </summary>
	public static void GetConsumable()
	{
		DriftClubManager.boughtClub = false;
		if (Instance != null && Instance.reciepts != null)
			Instance.reciepts.RemoveAll(p => p.productId == InAppProducts.clubInApp);
	}

	/// <summary>
	/// Checks another player's session token; target gets method(TokenVerifyReply) with param.
	/// </summary>
	public static void VerifyThisToken(GameObject target, string method, object param, TokenInput input)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("sessionToken", input.Token);
		form.AddField("car", input.Car);
		Runner.StartCoroutine(_VerifyThisToken(form, target, method, param));
	}

	static IEnumerator _VerifyThisToken(WWWForm form, GameObject target, string method, object param)
	{
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "verify_token.jsp", form);
		yield return www;
		TokenVerifyReply reply;
		if (string.IsNullOrEmpty(www.error))
			reply = LitJson.JsonMapper.ToObject<TokenVerifyReply>(www.text);
		else
			reply = new TokenVerifyReply { Token = new TokenVerifyReply.TokenResult { Error = www.error } };
		reply.param = param;
		if (target != null)
			target.SendMessage(method, reply);
	}
}
