/*
 * Controls the inbox overlay. Show and ShowTab run _Show, which after a short delay checks sign-in
 * and ban state, then either runs Refresh on an already open overlay or turns on the GUI camera,
 * marks the overlay visible and sets up the ad banner. Refresh picks a tab in order of preference:
 * the last selected tab, unread messages, friend requests, unread news, then global chat. It
 * selects that tab by sending "OnClick" to it. DisableAll, OpenChat, CloseChat, OpenNews and Reset
 * swap the page objects, with lastPage remembering where a chat returns to. Closing plays the
 * overlay animations backwards and switches everything off in Close once they end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class InboxUIHandler : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance; set by _Show and cleared by OnBack and Close.
	/// </summary>
	public static bool isVisible = false;
    private static InboxUIHandler _instance;
    /// <summary>
    /// Looked up lazily with FindObjectOfType, which finds only active objects, so this can be null
    /// until an active handler exists.
    /// </summary>
    public static InboxUIHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InboxUIHandler>();
            }
            return _instance;
        }
    }

    public GameObject guiCamera;
    public GameObject globalChatRoom;
    public InboxPage inbox;
    public FriendsPage friends;
    public NewsPage news;
    public NewsDetails newsDetails;
    public SettingsPage settings;
    public InboxChatRoom chatRoom;
	public InvitePage invitePage;

    public GameObject globalChatButton;
    public GameObject inboxButton;
    public GameObject friendsReqButton;
    public GameObject newsButton;
    public Transform tabs;
    public GameObject adBannerBg;
    public GameObject bgGarage;

    /// <summary>
    /// True when Refresh opened a tab because of unread counts; false when it fell back to global
    /// chat or the overlay was disabled.
    /// </summary>
    public bool enableInboxTab = false;
    /// <summary>
    /// Set by OnTabSelect and ShowTab; Refresh reopens it in preference to any count-based choice.
    /// </summary>
    GameObject lastTabSelected;
    GameObject lastPage;

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Also called directly by OnBack and Close when the overlay is hidden through the GUI camera.
    /// </summary>
    void OnDisable()
    {
        Reset();
        enableInboxTab = false;

        HideAd();
    }

    public void Refresh()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (NetworkChecker.CheckInternetConnection())
        {
            // Every tab's activateOnStart is cleared first, so only the chosen tab keeps it.
            Tab[] tabButtons = tabs.GetComponentsInChildren<Tab>();
            foreach (Tab tab in tabButtons)
            {
                tab.activateOnStart = false;
            }

            if (lastTabSelected != null)
            {
                lastTabSelected.GetComponent<Tab>().activateOnStart = true;
                lastTabSelected.SendMessage("OnClick");
            }
            else if (InboxManager.instance == null)
            {
                Debug.LogError("InboxManager.instance == null");
            }
            else if (InboxManager.instance.totalUnreadMsgsCount > 0)
            {
                if (ChatView.instance != null && ChatView.instance.anchor != null)
                {
                    ChatView.instance.anchor.SetActive(false);
                }

                enableInboxTab = true;
                inboxButton.GetComponent<Tab>().activateOnStart = true;
                inboxButton.SendMessage("OnClick");
            }
            else if (InboxManager.instance.totalRequestsCount > 0)
            {
                if (ChatView.instance != null && ChatView.instance.anchor != null)
                {
                    ChatView.instance.anchor.SetActive(false);
                }

                enableInboxTab = true;
                friendsReqButton.GetComponent<Tab>().activateOnStart = true;
                friendsReqButton.SendMessage("OnClick");
            }
            else if (InboxManager.instance.totalUnreadNewsCount > 0)
            {
                if (ChatView.instance != null && ChatView.instance.anchor != null)
                {
                    ChatView.instance.anchor.SetActive(false);
                }

                enableInboxTab = true;
                newsButton.GetComponent<Tab>().activateOnStart = true;
                // The news and global chat tabs use DontRequireReceiver; the other SendMessage
                // calls make Unity log an error if no receiver handles OnClick.
                newsButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                enableInboxTab = false;
                globalChatButton.GetComponent<Tab>().activateOnStart = true;
                globalChatButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // While offline, every page is closed and the GUI stack is cleared instead of opening
            // a tab.
            GuiManager.DestroyLastProgress();
            DisableAll();
            GuiManager.ClearGui();
        }

        //refresh animation if the inbox is already open
        Animation[] anims = gameObject.transform.root.GetComponentsInChildren<Animation>();
        if (anims.Length > 0)
        {
            foreach (Animation anim in anims)
            {
                string name = anim.clip.name;
                anim[name].speed = 1f;
                anim.Play();
            }
        }
    }

	void CloseChatView()
	{
		if(ChatView.instance)
		{
			ChatView.instance.anchor.SetActive(false);
		}
	}

    public void DisableAll()
    {
        globalChatRoom.gameObject.SetActive(false);
        inbox.gameObject.SetActive(false);
        friends.gameObject.SetActive(false);
        news.gameObject.SetActive(false);
        newsDetails.gameObject.SetActive(false);
        settings.gameObject.SetActive(false);
        chatRoom.gameObject.SetActive(false);
    }

    /// <summary>
    /// Remembers the tab for later Refresh calls. Reset then closes the chat room and news details
    /// so the tab's own page is what remains.
    /// </summary>
    void OnTabSelect(GameObject tab)
    {
        lastTabSelected = tab;

        if (tab == globalChatButton)
        {
			if(ChatView.instance != null)
			{
                ChatView.instance.Drag(Vector2.zero);
			}
        }

        Reset();
    }

    /// <summary>
    /// DisableAll runs first, so an open chat room goes through its OnDisable and drops the
    /// previous friend's state. The room is activated before LoadChat so that its Awake and
    /// OnEnable have run when the chat loads.
    /// </summary>
    public void OpenChat(IMResponeFriend frnd, GameObject page)
    {
        lastPage = page;
        DisableAll();
        chatRoom.gameObject.SetActive(true);
        chatRoom.LoadChat(frnd, InboxManager.instance.GetUserMessages(frnd.friendID));
    }

    /// <summary>
    /// Deactivating the chat room unsubscribes its handlers. The page it was opened from is then
    /// reactivated if one was given.
    /// </summary>
    public void CloseChat()
    {
        chatRoom.gameObject.SetActive(false);

        if(lastPage != null) // reset the previous page
        {
            lastPage.SetActive(true);
        }
    }

    /// <summary>
    /// All pages, newsDetails included, are disabled before Setup is called on newsDetails, and the
    /// item is then marked as read.
    /// </summary>
    public void OpenNews(IMNews news)
    {
        DisableAll();
        newsDetails.Setup(news);
        InboxManager.instance.MarkNewsAsRead(news);
    }

    public void Reset()
    {
        if (chatRoom)
        {
            chatRoom.gameObject.SetActive(false);
        }

        if (newsDetails)
        {
            newsDetails.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        StartCoroutine(_Show());
    }

    /// <summary>
    /// The connecting icon is shown for 10 seconds, and the checks start 0.2 seconds later. Without
    /// sign-in the user is asked to sign in; a banned player gets the ban message, and the config
    /// is requested first when no time left is known.
    /// </summary>
    IEnumerator _Show(GameObject tab = null)
    {
        GuiManager.ShowConnectingSmallIcon(10f);
        yield return new WaitForSeconds(0.2f);//hackish for animation error :/

        if(RelayGUIInput.instance != null)
        {
            RelayGUIInput.instance.NosOff();
        }

        if (!InboxManager.instance.authenticated)
        {
            NetworkChecker.Instance.AskSignIn();
            yield break;
        }

        if (PlayerConfig.isBanned)
        {
            if (string.IsNullOrEmpty(PlayerConfig.timeLeft))
            {
                PlayerConfig.GetPlayerConfig(ConfigFile.UserId);
            }

            GuiManager.ShowBanMessage(gameObject, PlayerConfig.message, PlayerConfig.timeLeft);
            yield break;
        }

        if (isVisible)
        {
            // Already open: the asked tab, or none so Refresh picks the tab again from the unread
            // counts.
            lastTabSelected = tab;
            Refresh();
        }
        else
        {
            GuiManager.ClearGui();
            guiCamera.SetActive(true);
            isVisible = true;
            // Calling OnEnable directly runs Refresh for the newly shown overlay.
            OnEnable();

            ShowAd();
        }
    }

    /// <summary>
    /// In the garage, the banner is shown one second later if one is available and allowed, and its
    /// background is shown to match. Outside the garage both backgrounds are hidden and no banner
    /// is requested.
    /// </summary>
    void ShowAd()
    {
        bool isGarage = NetworkChecker.IsGarage(Application.loadedLevelName);

        if (isGarage)
        {
            if (AdManager.IsBannerAdAvailable(GoogleMobileAds.Api.AdPosition.Top) && AdManager.ShouldShowPMBannerAds())
            {
                Invoke("ShowBannerAd", 1.0f);
                adBannerBg.SetActive(true);
            }
            else
            {
                adBannerBg.SetActive(false);
            }

            bgGarage.SetActive(true);
        }
        else
        {
            adBannerBg.SetActive(false);
            bgGarage.SetActive(false);
        }
    }
    
    void ShowBannerAd()
    {
        AdManager.ShowPMBannerAd(GoogleMobileAds.Api.AdPosition.Top);
    }

    void HideAd()
    {
        // Cancels a banner still waiting on its one-second Invoke so it cannot appear after the
        // overlay closes; the banner is destroyed only in the garage.
        CancelInvoke("ShowBannerAd");
        bool isGarage = NetworkChecker.IsGarage(Application.loadedLevelName);

        if (isGarage)
        {
            AdManager.DestroyBannerAd();
        }
    }

    /// <summary>
    /// Steps back one level: from the chat room to its page, from news details to the news list,
    /// and otherwise hides the overlay at once, without the reverse animations that OnClose plays.
    /// </summary>
    public void OnBack()
    {
        if (chatRoom.gameObject.activeSelf)
        {
            CloseChat();
        }
        else if (newsDetails.gameObject.activeSelf)
        {
            newsDetails.gameObject.SetActive(false);
            news.gameObject.SetActive(true);
        }
        else
        {
            guiCamera.SetActive(false);
            isVisible = false;
            OnDisable();
        }
    }

    /// <summary>
    /// State shared by OnClose, PlayLastAnim and Close while the closing animations run.
    /// </summary>
    Animation[] anims;
    Animation last;
    float maxLength;

    /// <summary>
    /// Each animation is set to speed -1 and sampled at its end, so it plays backwards from its
    /// last frame. The "InboxSystem" clip starts 0.5 seconds later, and Close follows the longest
    /// clip's length after that. For clips of 0.4 and 1.2 seconds, PlayLastAnim runs at 0.5 seconds
    /// and Close at 1.7.
    /// </summary>
    public void OnClose()//called by closeButton
    {
        anims = gameObject.transform.root.GetComponentsInChildren<Animation>();//so we disable reverse the same animations that were playing
        if (anims.Length > 0)
        {
            foreach (Animation anim in anims)
            {
                string name = anim.clip.name;
                anim[name].speed = -1;
                anim[name].normalizedTime = 1f;
                anim.Sample();
                if (name.Equals("InboxSystem"))//last anim
                {
                    last = anim;
                    Invoke("PlayLastAnim", 0.5f);
                }
                else
                {
                    anim.Play();
                }
            }

            maxLength = anims.Max(x=>x.clip.length);
        }
        else
        {
            Close();
        }
    }

	
	

    void PlayLastAnim()
    {
        if (last != null)
        {
            last.Play();
        }

        Invoke("Close", maxLength);
    }
    
    /// <summary>
    /// Hides the overlay, then returns the reversed clips to speed 1 so that a later Refresh plays
    /// them forward.
    /// </summary>
    void Close()
    {
        guiCamera.SetActive(false);
        isVisible = false;
        OnDisable();

        if (anims != null && anims.Length > 0)//reset what we started
        {
            foreach (Animation anim in anims)
            {
                string name = anim.clip.name;
                anim[name].speed = 1;
            }
        }
    }

    /// <summary>
    /// The tab is stored before _Show runs, so the OnEnable path's Refresh opens it. The
    /// already-open path assigns the same tab again.
    /// </summary>
    void ShowTab(GameObject tab)
    {
        lastTabSelected = tab;
        StartCoroutine(_Show(tab));
    }
}
