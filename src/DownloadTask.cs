using System;
using UnityEngine;

/// <summary>
/// One url fetched by DownloadManager: what was asked (url, who asked: id or userData), what came
/// back (text, texture or error) and who is told when it ends (onDone).
/// </summary>
public class DownloadTask
{
	public string id;
	public string url;
	public object userData;
	public Action<DownloadTask> onDone;

	public DownloadTaskState state = DownloadTaskState.None;
	public int failsCount;

	public string text;
	public string error;
	public Texture2D texture;
}
