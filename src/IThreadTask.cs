/// <summary>
/// A job that ThreadTasks runs off the main thread (e.g. parsing the web room list).
/// </summary>
public abstract class IThreadTask
{
	public abstract void DoThreadJob();
}
