/*
 * Shows the event-purchase page for the joined drift club, preselecting the tier one above the
 * club's current event. Each tier handler stores the store product id in id, lights that tier's
 * tab and reward panel through Enable, and sets up the buy button through LoadEventInfo. OnBuy
 * later reads id to choose between the store and starting the event directly. All decisions read
 * DriftClubManager.instance.joinedClub.club_event afresh each time the page is enabled.
 */
using UnityEngine;

public class BuyEventPage : MonoBehaviour
{
    public GameObject free;
    public GameObject premium;
    public GameObject gold;
    public GameObject platinum;

    public GameObject buyButton;
    public UITextureDynamic eventInfoImage;

    public GameObject freeReward;
    public GameObject premiumReward;
    public GameObject goldReward;
    public GameObject platinumReward;

    string id;
    int type;
    

	void Start ()
    {

	}

    void OnEnable()
    {
        // Having no event is handled like a Free event: both open on Premium.
        if (DriftClubManager.instance.joinedClub.club_event == null)
        {
            OnPremium();
        }
        else
        {
            type = (int)DriftClubManager.instance.joinedClub.club_event.type;

            if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Free)
            {
                OnPremium();
            }
            else
            {
                // Premium moves on to Gold, and Gold or any higher type lands on Platinum.
                if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Premium)
                {
                    OnGold();
                }
                else if (DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Gold)
                {
                    OnPlatinum();
                }
                else
                {
                    OnPlatinum();
                }
            }
        }
    }

    void OnFree()
    {
        // An empty id is what makes OnBuy skip the store and start the event directly.
        id = string.Empty;
        Enable(free);
        LoadEventInfo(DriftClubEventType.Free);
    }

    void OnPremium()
    {
        id = InAppProducts.premiumEventInApp;
        Enable(premium);
        LoadEventInfo(DriftClubEventType.Premium);
    }

    void OnGold()
    {
        id = InAppProducts.goldEventInApp;
        Enable(gold);
        LoadEventInfo(DriftClubEventType.Gold);
    }

    void OnPlatinum()
    {
        id = InAppProducts.platinumEventInApp;
        Enable(platinum);
        LoadEventInfo(DriftClubEventType.Platinum);
    }

    void Enable(GameObject go)
    {
        // Every tab is first dimmed to the buycar_d texture and every reward panel hidden, so only
        // go ends up lit.
        Disable(free);
        Disable(premium);
        Disable(gold);
        Disable(platinum);

        freeReward.SetActive(false);
        premiumReward.SetActive(false);
        goldReward.SetActive(false);
        platinumReward.SetActive(false);

        // The reward panel is chosen by the GameObject's name, so a tab named anything else leaves
        // every reward hidden.
        if (go.name == "Free")
        {
            freeReward.SetActive(true);
        }
        else if (go.name == "Premium")
        {
            premiumReward.SetActive(true);
        }
        else if (go.name == "Gold")
        {
            goldReward.SetActive(true);
        }
        else if (go.name == "Platinum")
        {
            platinumReward.SetActive(true);
        }
        go.GetComponentInChildren<UITextureDynamic>().File = "buycar";
    }

    /// <summary>
    /// The buy button: a paid tier is bought through the store (CreateEvent opens the set-up once
    /// it is paid); Free goes straight to the set-up.
    /// </summary>
    void OnBuy()
    {
        if (string.IsNullOrEmpty(id))
        {
            CreateEvent.instance.SendMessage("OnBuyEventSucceed");
        }
        else
        {
            CreateEvent.instance.buyEvent(id);
        }
    }

    void Disable(GameObject go)
    {
        go.GetComponentInChildren<UITextureDynamic>().File = "buycar_d";
    }

    void LoadEventInfo(DriftClubEventType type)
    {
        if (DriftClubManager.instance.joinedClub.club_event != null)
        {
            // Enum values are compared as integers, so the order of DriftClubEventType matters:
            // with a Gold event running, Premium and Gold hide the buy button while Platinum shows
            // it.
            if ((int)DriftClubManager.instance.joinedClub.club_event.type >= (int)type)
            {
                buyButton.SetActive(false);
            }
            else
            {
                buyButton.SetActive(true);
            }
        }
        else
        {
            buyButton.SetActive(true);
            // The label is set only when there is no event, and Free replaces the default BUY key
            // with Start.
            buyButton.GetComponentInChildren<UILabelDynamic>().TextKey = "BUY";
            if (type == DriftClubEventType.Free)
            {
                buyButton.GetComponentInChildren<UILabelDynamic>().TextKey = "Start";
            }
        }

        string fileName = string.Empty;

        if (type == DriftClubEventType.Free)
        {
            fileName = "free_event_info";
        }
        else if (type == DriftClubEventType.Premium)
        {
            fileName = "premium_event_info";
        }
        else if (type == DriftClubEventType.Gold)
        {
            fileName = "gold_event_info";
        }
        else if (type == DriftClubEventType.Platinum)
        {
            fileName = "platinum_event_info";
        }
        
    }
}
