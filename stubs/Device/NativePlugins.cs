// Stand-in for VoxelBusters Native Plugins' sharing (share sheet; device service, not rebuilt here) and its Base64 string helper: the share is logged and the sheet reports CLOSED on a later frame.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eShareResult { CLOSED, COMPLETED }

	public class ShareSheet
	{
		public string Text;
		public string URL;
	}

	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult _result);

		public void ShowView(ShareSheet _shareView, SharingCompletion _onCompletion)
		{
			Debug.Log("Share sheet: " + _shareView.Text + " " + _shareView.URL);
			ServiceQueue.Later(1, () =>
			{
				if (_onCompletion != null)
					_onCompletion(eShareResult.CLOSED);
			});
		}
	}

	public static class NPBinding
	{
		public static readonly Sharing Sharing = new Sharing();
	}

	public static class StringExtensions
	{
		// The plugin's string helper: the UTF-8 bytes as Base64.
		public static string ToBase64(this string s)
		{
			return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s ?? string.Empty));
		}
	}
}
