using System.Threading;

/// <summary>
/// Runs IThreadTask jobs on worker threads; a job tells the main thread it is done by its own flag.
/// </summary>
public class ThreadTasks
{
	public static void ScheduleTask(IThreadTask task)
	{
		ThreadPool.QueueUserWorkItem(state => task.DoThreadJob());
	}
}
