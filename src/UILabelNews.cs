/*
 * Scrolls one line of downloaded news across the GUI camera's view and polls a server for new
 * news. Update moves the transform each frame by dragging, a decaying swipe, or a slow automatic
 * creep. Once the text has stayed past the far bound for timeToRestart seconds, Update puts it
 * back at the near bound and advances LineIndex. LineIndex wraps into DownLoadedList and assigns
 * Text, which chooses the scroll direction and Arabic processing; ProccesedText then measures the
 * label, derives the bounds and snaps the transform onto one of them. Update also counts
 * updateTimer and starts DownloadTheNews, and it starts no new request while downloadingNews is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[ExecuteInEditMode]
public class UILabelNews : MonoBehaviour
{
	/// <summary>
	/// Auto lets the Text setter choose a direction; LeftToRight sets Direction to true, and
	/// RightToLeft leaves it false unless Arabic processing turns it on.
	/// </summary>
	public enum AnimationDir { Auto, RightToLeft, LeftToRight };

	/// <summary>
	/// Lines of the last parsed reply; when this is null or empty, the LineIndex setter clears
	/// Text.
	/// </summary>
	public string[] DownLoadedList;
	/// <summary>
	/// Raw body of the last accepted reply; a body equal to it is not parsed again.
	/// </summary>
	public string DownLoadedText;

    public GameObject loadingTextGO;
    public bool textIsArabic;
    public UILabelSkin skin;

	public string text = string.Empty;
	private string mProccesedText = string.Empty;

	/// <summary>
	/// World x bounds set by the ProccesedText setter: startPos lies beyond the screen's left edge
	/// and endPos beyond its right edge.
	/// </summary>
	private float startPos, endPos = 1;
	/// <summary>
	/// The creep builds up in MoveStack until it exceeds stepSize pixels and is then applied in one
	/// jump, so a larger value gives coarser, less frequent moves.
	/// </summary>
	public float stepSize;
	/// <summary>
	/// Seconds spent past the far bound; it returns to 0 on any frame inside the bounds.
	/// </summary>
	public float outSideCounter;
	public float timeToRestart;

	public float updateInterval = 5;
	/// <summary>
	/// Starting at updateInterval, the first Update with a positive deltaTime pushes this past the
	/// interval and starts a poll at once.
	/// </summary>
	public float updateTimer;
    private Vector2 mPressPos = Vector2.zero;
	public Camera GuiCamera;

	public AnimationDir AnimationDirection = AnimationDir.Auto;

	public float ScrollSpeed = 1;

	public int lineIndex;
	/// <summary>
	/// True moves the text toward +x (startPos to endPos); false moves it toward -x.
	/// </summary>
	bool Direction;

	/// <summary>
	/// JSON shape read by JsonMapper: News holds every line in one newline-separated string, and
	/// NextUpdate becomes updateInterval.
	/// </summary>
	class NewsRespond
	{
	    public string News;
		public int NextUpdate;
		public string Error;
	}

	/// <summary>
	/// Returns true at the first character whose code lies in 1575..1609 inclusive, so an empty
	/// string gives false.
	/// </summary>
	public bool IsArabic(string strCompare)
	{
		char[] arabicArray = strCompare.ToCharArray();
		foreach(char c in arabicArray)
		{
			if((c >= 1575) && (c <= 1609))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Direction must be settled before ProccesedText is assigned, because that setter uses it to
	/// place the transform.
	/// </summary>
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			if(text != value)
			{
				text = value;

                textIsArabic = IsArabic(text);
                
				string txt = Text;

                // Recomputed on every change so that an earlier Arabic line does not leave the
                // direction set.
                Direction = AnimationDirection == AnimationDir.LeftToRight;

				// A FixArabic or Localization skin decides by the current language; any other skin
				// decides by the text's content, which forces Direction to true even under
				// RightToLeft.
				if(skin.FixArabic || (skin.type == UILabelSkin.Type.Localization))
				{
					if(Translations.CurrentLanguage == LanguageCode.AR)
					{
						if(AnimationDirection == AnimationDir.Auto)
							Direction = true;

                        txt = text.ToArabic();							
					}
				}
                else if(textIsArabic)
				{
					Direction = true;
					txt = utiles.ToArabic(txt);
				}
				ProccesedText = txt;

				label.text = ProccesedText;
			}
		}
	}

	/// <summary>
	/// Projects the label's relativeSize, scaled by the transform, to screen space to get its pixel
	/// width. Example: on a 1000 px screen with a 400 px label, the bounds sit at screen x -220 and
	/// 1220, so the text starts and ends off-screen. Only the x values of the results are kept.
	/// </summary>
	public string ProccesedText
	{
		get
		{
			return mProccesedText;
		}
		set
		{
			if(mProccesedText != value)
			{
				mProccesedText = value;			
				label.text = mProccesedText;

				Vector3 screenPos = GuiCamera.WorldToScreenPoint(transform.position);

				Vector3 size = GuiCamera.WorldToScreenPoint(transform.position + transform.localToWorldMatrix.MultiplyVector(new Vector3(label.relativeSize.x, label.relativeSize.y,0)));
				screenPos.y = Screen.height - screenPos.y;
				size.y = Screen.height - size.y; 

				Vector2 diff = new Vector2(Mathf.Abs(screenPos.x - size.x), Mathf.Abs(screenPos.y - size.y));

				screenPos.x = (diff.x * -0.55f);
				screenPos.y = screenPos.y - (diff.y/2);

				Vector3 newPos = GuiCamera.ScreenToWorldPoint(screenPos);

				startPos = newPos.x ;				

				screenPos.x = (Screen.width) + (diff.x *0.55f);

				newPos = GuiCamera.ScreenToWorldPoint(screenPos);				

				endPos = newPos.x ;

				// World units per screen pixel. Example: if screen x 0 and 1000 map to world -1
				// and 1, pixelSize is 0.002.
				pixelSize = (GuiCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - GuiCamera.ScreenToWorldPoint(Vector3.zero).x) / Screen.width;

				if(Direction)
				{
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
				}
				else
				{
					transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
				}

                Set();			
			}
		}
	}

    /// <summary>
    /// An index out of range wraps to the opposite end. With 3 lines, 3 or 5 becomes 0, and -1 or
    /// -4 becomes 2.
    /// </summary>
    public int LineIndex
    {
        get
        {
            return lineIndex;
        }
        set
        {
            lineIndex = value;
                
            if ((DownLoadedList == null) || (DownLoadedList.Length == 0))
            {
                lineIndex = 0;
                Text = string.Empty;
            }
            else
            {
                if (lineIndex < 0)
                    lineIndex = (DownLoadedList.Length - 1);
                if (lineIndex >= DownLoadedList.Length)
                    lineIndex = 0;

                Text = DownLoadedList[lineIndex];
            }
        }
    }

    void Awake()
    {
        if(!GuiCamera)
            GuiCamera = utiles.GetComponetInParent<Camera>(transform);

        updateTimer = updateInterval;

        if(!label)
        {
	        Set();
        }       
    }

    UILabel label;

    /// <summary>
    /// Gets or adds the UILabel, and lets the skin apply font and style. It then rewrites the text,
    /// so the label shows ProccesedText whatever the skin's type put there.
    /// </summary>
    void Set()
    {
        label = gameObject.GetComponent<UILabel>();

        if(!label)        
        {
            label = gameObject.AddComponent<UILabel>();
        }
        
        if(skin)
        {                      
            skin.AssignDataToLabel(label,ProccesedText,string.Empty);
            label.text = ProccesedText;
        }
    }

	void OnEnable()
	{
        updateTimer = updateInterval;
        downloadingNews = false;

        if(label == null)
            Set();

		if(label)
			label.enabled = true;
	}

	/// <summary>
	/// Dropping the reference makes the next OnEnable fetch the label again through Set.
	/// </summary>
	void OnDisable()
	{
        updateTimer = updateInterval;
        downloadingNews = false;

        if(label == null)
            Set();

		if(label)
			label.enabled = false;
		label = null;
	}

	void OnDestroy()
	{
        label = null;
	}

    bool downloadingNews = false;
	IEnumerator DownloadTheNews()
	{
		WWWForm form = new WWWForm();
		form.AddField("language", Translations.CurrentLanguage.ToString());
        form.AddField("bundle", GameConfig.bundleIdentifier);

        WWW www = RequestManager.Get(ConfigFile.InformationServer+"get_news.jsp",form);

		yield return www;

		if(www != null && www.isDone)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("news error "+ www.error);
			}
			else if(string.IsNullOrEmpty(www.text))
			{
				Debug.LogError("news error "+"Unexpected unswer from server!");
			}
			else
			{
                // Removed once any non-empty reply arrives, even one that later fails to parse.
                if(loadingTextGO)
                    DestroyImmediate(loadingTextGO,true);

				if(www.text != DownLoadedText)
				{
					// Stored before parsing, so a bad body that repeats is skipped at the
					// comparison above without being logged again.
					DownLoadedText = www.text;
					NewsRespond reply = null;
					try
					{
						reply = JsonMapper.ToObject<NewsRespond>(DownLoadedText);
					}
					catch (JsonException)
					{
					}
					// A reply that is no news JSON is logged, and polling goes on after a full interval.
					if (reply == null)
					{
						Debug.LogError("news error " + "Unexpected unswer from server!");
						downloadingNews = false;
						updateTimer = 0;
						yield break;
					}
				
					// Example: "a\nb" gives two lines; a trailing newline adds an empty last line.
					DownLoadedList = (reply.News != null)?reply.News.Split('\n'):null;						
					// Calling the setter even when the index is already 0 shows the first new
					// line.
					LineIndex = 0;
					// A NextUpdate of 0 makes the next poll start on the following frame.
					updateInterval = reply.NextUpdate;				
				}					
			}			
		}
      
        www = null;
        downloadingNews = false;
		updateTimer = 0;
	}

    private bool pressed = false;

    /// <summary>
    /// Records the press state and the pointer position that the drag starts from.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        pressed = isPressed;
        mPressPos = Input.mousePosition;
    }

    float swipeVelocity = 0;
    /// <summary>
    /// The sign flip makes a swipe move the transform by -velocity × pixelSize in world x whichever
    /// Direction is set.
    /// </summary>
    public void OnSwipe(float velocity)
    {
        swipeVelocity = (Direction)?-velocity:velocity;
    }


    float MoveStack = 0;

    float pixelSize = 0.001f;

    /// <summary>
    /// While pressed, the text follows the pointer's x movement, and the early return also skips
    /// bounds checks and polling. Swipe velocity falls toward 0 by 50 per second and is ignored
    /// once it reaches 0.1 or less.
    /// </summary>
    public void Update()
    {
        float addMoveToStep = 0;

        if (pressed)
        {
                transform.position += new Vector3((Input.mousePosition.x - mPressPos.x) * pixelSize, 0, 0);
                mPressPos = Input.mousePosition;
                return;
        }
        else if (Mathf.Abs(swipeVelocity) > 0.1f)
        {
            swipeVelocity = Mathf.MoveTowards(swipeVelocity, 0, Time.deltaTime * 50);
            addMoveToStep = swipeVelocity * pixelSize;
        }
        
        // ScrollSpeed is in pixels per second. Example: at 60 with stepSize 2, a jump happens
        // about every 1/30 s; the swipe share is added only on frames where a jump fires.
        MoveStack += pixelSize * Time.deltaTime * ScrollSpeed;		
        
        
		if(Direction)
     	{
			if(MoveStack > stepSize * pixelSize)
			{
                transform.position += new Vector3(MoveStack + addMoveToStep, 0, 0);
					
                // Only a backward swipe or drag can cross startPos here. During a swipe, the
                // position set after LineIndex-- overrides the setter's placement, so the previous
                // line appears at endPos.
                if (transform.position.x < startPos)
		        {                    
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);

                    if (Mathf.Abs(swipeVelocity) > 0.1f)
                    {
                        LineIndex--;
                        
                        transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
                    }
				}

				MoveStack = 0;	
			}

			if(transform.position.x > endPos)
			{
				outSideCounter += Time.deltaTime;
				if(outSideCounter > timeToRestart)
				{
					// With a single line, LineIndex wraps back to the same Text, so the setter
					// does nothing and only this reset restarts the scroll.
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
                    LineIndex++;
				}
			}
			else
			{
				outSideCounter = 0;
			}
		}
		else
		{
			// Mirror of the branch above, moving toward -x, with startPos and endPos swapped.
			if(MoveStack > stepSize * pixelSize)
			{
				transform.position -= new Vector3(MoveStack + addMoveToStep, 0, 0);

                if (transform.position.x > endPos)
                {
                    transform.position = new Vector3(endPos, transform.position.y, transform.position.z);

                    if (Mathf.Abs(swipeVelocity) > 0.1f)
                    {
                        LineIndex--;

                        transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
                    }
				}

				MoveStack = 0;	
			}

			if(transform.position.x < startPos)
			{
				outSideCounter += Time.deltaTime;
				if(outSideCounter > timeToRestart)
				{
					transform.position = new Vector3(endPos, transform.position.y, transform.position.z);					
					LineIndex++;
				}
			}
			else
			{
				outSideCounter = 0;
			}
		}

		// Counts only while no request is running; the coroutine resets the timer to 0 when it
		// finishes.
		if(!downloadingNews)
		{
			updateTimer += Time.deltaTime;
			if(updateTimer > updateInterval)
			{
                downloadingNews = true;
				StartCoroutine(DownloadTheNews());
			}
		}
    }

    /// <summary>
    /// Calls Set on every active UILabelNews found, which reapplies each one's skin.
    /// </summary>
    public static void Refresh()
    {
        UILabelNews[] news = GameObject.FindObjectsOfType(typeof(UILabelNews)) as UILabelNews[];
        for(int i=0;i < news.Length;++i)
            news[i].Set();
    }

}
