using UnityEngine;
using LitJson;

// The part of InboxManager that answers SpeedHackChecker's time check (needs SpeedHackChecker in the build).
public partial class InboxManager
{
	partial void OnServerTimeReply(string json)
	{
		SpeedHackChecker.IMGetServerTimeReply reply = JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply>(json);
		if (reply.speedHacker)
		{
			Debug.LogError("Speed hack : " + reply.message);
			SpeedHackChecker.speedHackDetected = true;
		}
		else
		{
			Debug.Log("Speed hack check : passed, server time " + reply.serverTime);
		}
		if (SpeedHackChecker.Instance != null)
		{
			SpeedHackChecker.Instance.waitServerReply = false;
		}
	}
}
