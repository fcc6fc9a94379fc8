// A job that ThreadTasks runs off the main thread (e.g. parsing the web room list).
public abstract class IThreadTask
{
	public abstract void DoThreadJob();
}
