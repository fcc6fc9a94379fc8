using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FileBrowser : MonoBehaviour
{
	////////////////////////////////////////////////////
	
	public class Folder
	{
		public string path;
		public string[] patterns;
		public List<string> files = new List<string>();
		public List<Folder> folders = new List<Folder>();
		
		public bool expanded = false;
		bool filled = false;
		
		public void Fill()
		{
			Debug.Log("Fill Start");
			float time = Time.realtimeSinceStartup;
			// Marking the folder filled first means later expansions never list it again, so files
			// and folders are not duplicated.
			this.filled = true;
			this.files = getFiles(this.path, this.patterns);
			var folders = System.IO.Directory.GetDirectories(this.path, "*", System.IO.SearchOption.TopDirectoryOnly);
			foreach(var strFolder in folders){
				try{
					Folder folder = new Folder();
					folder.path = strFolder;
					// Subfolders share this folder's pattern array and stay empty until they are
					// expanded themselves.
					folder.patterns = patterns;
					this.folders.Add(folder);
				}
				catch (Exception exc) {
					Debug.LogException(exc);
				}
			}
			Debug.Log("Fill End ,tooks " + (Time.realtimeSinceStartup - time).ToString("0.00"));
		}
		
		/// <summary>
		/// Appends files depth first, this folder before its subfolders; folders never expanded
		/// contribute nothing.
		/// </summary>
		public void GetFiles(ref List<string> res)
		{
			res.AddRange(this.files);
			
			foreach(var folder in folders){
				folder.GetFiles(ref res);
			}
		}
		
		public void OnGUI(float space)
		{
			string name = System.IO.Path.GetFileName(this.path);
			bool clicked = false;
			GUILayout.BeginHorizontal();
			{
				GUILayout.Space(space);
				if(GUILayout.Button(name, GUILayout.Height(75), GUILayout.Width(200))){
					this.expanded = !this.expanded;
					clicked = true;

					if(this.expanded && !this.filled){
						this.Fill();
					}
				}
				GUILayout.FlexibleSpace();
			}
			GUILayout.EndHorizontal();
			
			if(!this.expanded){
				return;
			}
			
			// On the pass where the button was clicked the children are not drawn; they appear
			// from the next GUI pass.
			if(clicked){
				return;
			}
			{
				// Each level is indented by treeViewSpace more than its parent, so a folder two
				// levels deep sits 80 units in.
				space += FileBrowser.treeViewSpace;
				
				for(int i = 0; i < this.folders.Count; ++i){
					Folder folder = this.folders[i];
					folder.OnGUI(space);
				}
				
				for(int i = 0; i < this.files.Count; ++i){
					name = System.IO.Path.GetFileName(this.files[i]);
					GUILayout.BeginHorizontal();
					{
						GUILayout.Space(space);
						if(GUILayout.Button(name, GUILayout.Height(75), GUILayout.Width(200))){
							// Stopping by name ends any clip still loading, so only the last file
							// clicked gets played.
							instance.StopCoroutine("playAudio");
							instance.StartCoroutine("playAudio", this.files[i]);
						}
						GUILayout.FlexibleSpace();
					}
					GUILayout.EndHorizontal();
				}
			}
			
		}
	}

	const float treeViewSpace = 40.0f;

	////////////////////////////////////////////

	Folder currentDirectory;

	/// <summary>
	/// Runs one search per pattern and joins the results in pattern order, so a file matching two
	/// patterns appears twice.
	/// </summary>
	static List<string> getFiles(string path, params string[] patterns)
	{
		var files = new List<string>();
		foreach (var p in patterns) {
			var fs = System.IO.Directory.GetFiles(path, p, System.IO.SearchOption.TopDirectoryOnly);
			files.AddRange(fs);
		}
		return files;
	}

	// Use this for initialization
	void Start ()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		currentDirectory = new Folder();
		
		currentDirectory.path = System.IO.Directory.GetCurrentDirectory();
		currentDirectory.patterns = new[]{
			"*.mp3",
			"*.wav",
			"*.ogg",
		};
		
		currentDirectory.Fill();
	}

	private static FileBrowser instance;

	IEnumerator playAudio(string path)
	{
		var www = RequestManager.Get("file://" + path);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("Loaded file successfuly");
			AudioClip myAudioClip = www.audioClip;
			
			this.audio.clip = myAudioClip;
			this.audio.Play();
		}
		else{
			Debug.LogError(www.error);
		}
	}

	Vector2 scrollPos;
	
	void OnGUI()
	{
		float space = 0.0f;
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		this.currentDirectory.OnGUI(space);
		GUILayout.EndScrollView();
	}
}
