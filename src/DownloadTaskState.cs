/// <summary>
/// A DownloadTask's fetch stage; a new task starts at None.
/// </summary>
public enum DownloadTaskState
{
	None,
	Downloading,
	Done
}
