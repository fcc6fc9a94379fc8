// Stand-in for the Unity engine's attributes, SystemInfo and the legacy Network types the scripts name; Unity is not available here.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public static class SystemInfo
	{
		// A stable id for this machine (or GAME_DEVICE_ID when set), shaped like a device's 40-hex-digit id.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static string deviceModel { get { return "Stand-in Android Device"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
	}

	public enum NetworkConnectionError
	{
		InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3, CreateSocketOrThreadFailure = -2,
		AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18, RSAPublicKeyMismatch = 21,
		ConnectionBanned = 22, InvalidPassword = 23, NATTargetNotConnected = 69, NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}

	public sealed class HostData
	{
		public string[] ip { get; set; }
		public int port { get; set; }
		public string comment { get; set; }
	}

	// The legacy (pre-Photon) networking: never connected here.
	public static class Network
	{
		public static float sendRate { get; set; }
		public static bool isClient { get { return false; } }
	}
}
