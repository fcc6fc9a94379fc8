/*
 * Flip-book animation that cycles through a set of child objects, keeping exactly one active at a
 * time, and it also runs in edit mode. Start spreads duration evenly over the frames and shows
 * startFrame, then each Update advances one frame once frameTime has passed, looping or bouncing
 * depending on type.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CrowdAnimation : MonoBehaviour {

	public enum AnimationType
	{
		Normal,PingPong
	}

	public AnimationType type;
	public GameObject[] frames;
	public float duration=0.5f;
	public int startFrame;
	private float elapsed;
	private int currentFrame;
	private float frameTime;
	private bool isforward=true;
	// Use this for initialization
	void Start () {
	
		if(frames!=null && frames.Length>0)
		{
			// Time per frame: a duration of 0.5 over 5 frames gives 0.1 seconds each.
			frameTime=duration/frames.Length;
			currentFrame=startFrame;
			switchFrame();
		}
	}

	public void switchFrame()
	{
		for(int i=0; i<frames.Length; i++)
		{
			bool isActive= (i==currentFrame) ? true : false;
			frames[i].SetActive(isActive);
		}
	}

	public void DoAnimation()
	{
		elapsed+=Time.deltaTime;
		if(elapsed>=frameTime)
		{
			if(isforward)
			{
				currentFrame++;
			}
			else
			{
				currentFrame--;
			}
			// In PingPong with 4 frames the sequence 2, 3 then 4 clamps back to 3 and reverses, so
			// the end frame is shown for two steps.
			if(currentFrame>=frames.Length)
			{
			    if(type==AnimationType.PingPong)
			    {
				    isforward=false;
				    currentFrame=frames.Length-1;
			    }else if(type==AnimationType.Normal)
			    {
				    currentFrame=0;
			    }
			}
			else if(currentFrame<0)
			{
			    if(type==AnimationType.PingPong)
			    {
				isforward=true;
				currentFrame=0;	
			    }
			    else if(type==AnimationType.Normal)
			    {
				    currentFrame=frames.Length-1;
			    }
			}
			switchFrame();
			elapsed=0;

		}
	}

	// Update is called once per frame
	void Update () {
		DoAnimation();
	}
}
