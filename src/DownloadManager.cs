using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class DownloadManager : MonoBehaviour
{
	////////////////////////////////////////////

	public static int MaxDownload = 5;
	public static DownloadManager instance = null;
	/// <summary>
	/// Sum of bytesDownloaded over successful downloads; nothing in this class resets it.
	/// </summary>
	public static float DownloadSize = 0f;//in bytes
	/// <summary>
	/// Estimated at 4 bytes per pixel, so a 512x256 texture adds 524288.
	/// </summary>
	public static float TextureSize = 0f;//in bytes

	public static List<DownloadTask> succeed = new List<DownloadTask>();
	public static List<DownloadTask> retry = new List<DownloadTask>();
	public static List<DownloadTask> faild = new List<DownloadTask>();
	public static List<DownloadTask> toDownload = new List<DownloadTask>();
	public static List<DownloadTask> downloading = new List<DownloadTask>();

	////////////////////////////////////////////

	static DownloadManager()
	{
		// The static constructor runs on first use of the class, finds a component already in the
		// scene, and creates one only in play mode, so in edit mode instance can stay null and
		// Init is skipped.
		DownloadManager.instance = FindObjectOfType<DownloadManager>();
		if(DownloadManager.instance == null && Application.isPlaying)
		{
			DownloadManager.instance = new GameObject("DownloadManager")
				.AddComponent<DownloadManager>();
		}
		
		if(DownloadManager.instance != null)
		{
			DownloadManager.instance.Init();
		}
	}
	
	void Awake()
	{
		// this one is the only alived object
		if(DownloadManager.instance != null && DownloadManager.instance != this)
		{
			// Any second manager removes its own object, so instance stays the one kept across
			// scene loads.
			GameObject.Destroy(this.gameObject);
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	void OnDestroy()
	{
	}
	
	void OnApplicationQuit()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	////////////////////////////////////////////

	public void Init()
	{
	}

	////////////////////////////////////////////

	public static DownloadTask GetByUserId(string id)
	{
		// Returns the first completed task with this id, or null; tasks that are queued, running
		// or failed are not found.
		DownloadTask exist = DownloadManager.succeed.Find(x => x.id == id);
		return exist;
	}

	public static void AddTexture(string url, Texture2D texture, string id)
	{
		Debug.Log("====================== AddTexture url " + url + " id " + id);

		// Re-adding a stored URL makes a new entry only for an id with no entry yet, so one URL
		// can appear under several ids, while a repeated id is ignored.
		DownloadTask exist = DownloadManager.succeed.Find(x => x.url == url);
		if (exist != null)
		{
			Debug.LogWarning("Already exists, can not add " + url + " for user " + id);

			DownloadTask existByUser = DownloadManager.succeed.Find(x => x.id == id);
			if (existByUser == null)
			{
				DownloadTask task = new DownloadTask();
				task.id = id;
				task.url = url;
				task.texture = texture;
				DownloadManager.succeed.Add(task);
			}
			return;
		}

		DownloadTask newTask = new DownloadTask();
		newTask.id = id;
		newTask.url = url;
		newTask.texture = texture;
		DownloadManager.succeed.Add(newTask);
	}

	/// <summary>
	/// Only an already completed URL calls this onDone at once; for a URL that is running, queued,
	/// waiting to retry or failed, the existing task is returned and the onDone passed here is
	/// never stored.
	/// </summary>
	public static DownloadTask Download(string url, object userData, Action<DownloadTask> onDone)
	{
		DownloadTask exist;
		exist = DownloadManager.succeed.Find(x => x.url == url);
		if (exist != null)
		{
			if (onDone != null)
			{
				onDone(exist);
			}
			return exist;
		}
		
		exist = DownloadManager.downloading.Find(x => x.url == url);
		if (exist != null)
		{
			Debug.LogError("please wait already downloading...");
			return exist;
		}
		
		exist = DownloadManager.toDownload.Find(x => x.url == url);
		if (exist != null)
		{
			Debug.LogError("please wait, will download this...");
			return exist;
		}

		exist = DownloadManager.retry.Find(x => x.url == url);
		if (exist != null)
		{
			Debug.LogError("will try download automaticly");
			return exist;
		}

		exist = DownloadManager.faild.Find(x => x.url == url);
		if (exist != null)
		{
			Debug.LogError("can not download this " + url);
			return exist;
		}

		DownloadTask d = new DownloadTask();
		d.url = url;
		// userData that is not a string leaves id null.
		d.id = userData as string;
		d.userData = userData;
		d.onDone = onDone;
		DownloadManager.toDownload.Add(d);
		return d;
	}

	/// <summary>
	/// For a completed URL this clears the error and reruns the callback stored on the existing
	/// task, not on d, and d is never queued.
	/// </summary>
	public static DownloadTask Download(DownloadTask d)
	{
		DownloadTask exist;
		exist = DownloadManager.succeed.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("donload already done");
			exist.error = string.Empty;
			if (exist.onDone != null)
			{
				exist.onDone(exist);
			}
			return exist;
		}

		exist = DownloadManager.downloading.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("please wait already downloading...");
			return exist;
		}
		
		exist = DownloadManager.toDownload.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("please wait, will download this...");
			return exist;
		}
		
		exist = DownloadManager.retry.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("will try download automaticly");
			return exist;
		}
		
		exist = DownloadManager.faild.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("can not download this");
			return exist;
		}

		DownloadManager.toDownload.Add(d);

		return d;
	}

	/// <summary>
	/// Unlike the overload above, for a completed URL this calls d's own callback with the existing
	/// task and returns d, which never enters any list.
	/// </summary>
	public static DownloadTask MyDownload(DownloadTask d)
	{
		DownloadTask exist;
		exist = DownloadManager.succeed.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("donload already done");
			d.error = string.Empty;
			if (d.onDone != null)
			{
				d.onDone(exist);
			}
			return d;
		}
		
		exist = DownloadManager.downloading.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("please wait already downloading...");
			return exist;
		}
		
		exist = DownloadManager.toDownload.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("please wait, will download this...");
			return exist;
		}
		
		exist = DownloadManager.retry.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("will try download automaticly");
			return exist;
		}
		
		exist = DownloadManager.faild.Find(x => x.url == d.url);
		if (exist != null)
		{
			Debug.LogError("can not download this");
			return exist;
		}
		
		DownloadManager.toDownload.Add(d);
		
		return d;
	}

	////////////////////////////////////////////

	public void SetHighstPriority(string url)
	{
	}

	System.Collections.IEnumerator download(DownloadTask d)
	{
		if (string.IsNullOrEmpty(d.url))
		{
			Debug.LogError("url is null of task " + d.userData);
			toDownload.Remove(d);
			yield break;
		}
		
		downloading.Add(d);
		d.state = DownloadTaskState.Downloading;
		toDownload.Remove(d);
		WWW www = RequestManager.Get(d.url);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{
			d.text = www.text;
			d.error = string.Empty;
			// Each read of www.texture makes a new texture, so it is read once.
			d.texture = www.texture;

			DownloadSize += www.bytesDownloaded;
			if (d.texture != null)
			{
				TextureSize += d.texture.width * d.texture.height * 4;
			}
		}
		else
		{
			// Counted per failed attempt; Update compares it with 3 to decide whether to try
			// again.
			d.failsCount ++;
			d.text = string.Empty;
			d.error = www.error;
		}
		
		d.state = DownloadTaskState.Done;
		downloading.Remove(d);
		
		if(string.IsNullOrEmpty(www.error))
		{
			// The task is placed in succeed before onDone runs, so the callback and any later
			// Download of the same URL see it as complete.
			succeed.Add(d);
			
			if(d.onDone != null){
				d.onDone(d);
			}
		}
		else
		{
			Debug.LogError("download fail " + d.url + " error => " + d.error + " failsCount " + d.failsCount);
			// onDone fires after every failed attempt, including ones that will be retried.
			retry.Add(d);
			if(d.onDone != null){
				d.onDone(d);
			}
		}
	}
	
	void Update()
	{
		// At most one task changes list per frame: with MaxDownload 5 and seven queued, the first
		// five frames each start one, and the other two wait until a download finishes.
		if(DownloadManager.toDownload.Count > 0 && DownloadManager.downloading.Count < DownloadManager.MaxDownload)
		{
			StartCoroutine(this.download(DownloadManager.toDownload[0]));
		}
		else if (DownloadManager.retry.Count > 0 && DownloadManager.downloading.Count < DownloadManager.MaxDownload)
		{
			DownloadTask d = DownloadManager.retry[0];
			DownloadManager.retry.Remove(d);
			// A task gets three attempts: failsCount 1 and 2 send it back to the queue, and 3
			// moves it to faild for good.
			if(d.failsCount < 3)
			{
				d.error = string.Empty;
				d.state = DownloadTaskState.None;
				DownloadManager.toDownload.Add(d);
			}
			else
			{
				DownloadManager.faild.Add(d);
			}
		}
	}
}
