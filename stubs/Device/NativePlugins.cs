// Stand-in for VoxelBusters Native Plugins' sharing (share sheet; device service, not rebuilt here): the share is logged and the sheet reports CLOSED on a later frame.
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
}
