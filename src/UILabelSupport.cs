/*
 * Polls the server for support messages and shows the first returned message's text on a UILabel.
 * Each request posts the user id, any text typed in userInput, and the bundle. Update counts
 * updateTimer and starts SendUserText once it passes updateInterval, with downloadingNews
 * preventing overlap. Each finished request resets the timer to 0 and may adopt the reply's
 * NextUpdate. Text applies Arabic processing, and ProccesedText reapplies the skin through Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[ExecuteInEditMode]
public class UILabelSupport : MonoBehaviour
{
    /// <summary>
    /// An identical reply is not parsed again, so it changes neither the text nor the interval.
    /// </summary>
    public string DownLoadedText;

    public UIInputDynamic userInput;

    public bool textIsArabic;
    public UILabelSkin skin;

    public string text = string.Empty;
    private string mProccesedText = string.Empty;

    public float updateInterval = 5;
    public float updateTimer;

    /// <summary>
    /// Time and IsAdmin are mapped from the JSON but not read here.
    /// </summary>
    class SupportMessage
    {
        public string Text;
        public string Time;
        public bool IsAdmin;
    };

    class SupportRespond
    {
        public SupportMessage[] SupportMessages;
        public int NextUpdate;
        public string Error;
    };

    /// <summary>
    /// Uses the same Arabic choice as the news label, but with no scroll direction.
    /// </summary>
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            if (text != value)
            {
                text = value;

                textIsArabic = text.IsArabic();

                string txt = Text;

                // A FixArabic or Localization skin decides by the current language; any other skin
                // decides by content.
                if (skin.FixArabic || (skin.type == UILabelSkin.Type.Localization))
                {
                    if (Translations.CurrentLanguage == LanguageCode.AR)
                    {
                        txt = text.ToArabic();
                    }
                }
                else if (textIsArabic)
                {
                    txt = utiles.ToArabic(txt);
                }
                ProccesedText = txt;

                label.text = ProccesedText;
            }
        }
    }

    /// <summary>
    /// Acts only on change; Set then hands the value to the skin and writes it to the label.
    /// </summary>
    public string ProccesedText
    {
        get
        {
            return mProccesedText;
        }
        set
        {
            if (mProccesedText != value)
            {
                mProccesedText = value;

                Set();
            }
        }
    }

    /// <summary>
    /// Starting at updateInterval makes the first Update with a positive deltaTime start a request.
    /// </summary>
    void Awake()
    {
        updateTimer = updateInterval;

        if (label == null)
        {
            Set();
        }
    }

    UILabel label;

    /// <summary>
    /// Gets or adds the UILabel, lets the skin style it, then overwrites its text with
    /// ProccesedText.
    /// </summary>
    void Set()
    {
        label = gameObject.GetComponent<UILabel>();

        if (label == null)
        {
            label = gameObject.AddComponent<UILabel>();
        }

        if (skin)
        {
            skin.AssignDataToLabel(label, ProccesedText, string.Empty);
            label.text = ProccesedText;
        }
    }

    void OnEnable()
    {
        updateTimer = updateInterval;
        downloadingNews = false;

        if (label == null)
            Set();

        if (label)
            label.enabled = true;
    }

    /// <summary>
    /// Dropping the reference makes the next OnEnable fetch the label again.
    /// </summary>
    void OnDisable()
    {
        updateTimer = updateInterval;
        downloadingNews = false;

        if (label == null)
            Set();

        if (label)
            label.enabled = false;
        label = null;
    }

    /// <summary>
    /// With typed text, primes the timer so the next Update starts a request at once, unless one is
    /// already running.
    /// </summary>
    void DoSend()
    {
        if(!string.IsNullOrEmpty(userInput.text))
        {
            updateTimer = updateInterval;
        }
    }

    void OnDestroy()
    {
        label = null;
    }

    bool downloadingNews = false;
    /// <summary>
    /// The typed text is cleared as soon as it is in the form, so it is sent only once whatever the
    /// reply.
    /// </summary>
    IEnumerator SendUserText()
            {
        WWWForm form = new WWWForm();
        form.AddField("userId", ConfigFile.UserId);
        if (!string.IsNullOrEmpty(userInput.text))
        {
            form.AddField("msgText", userInput.text);
            userInput.text = string.Empty;
        }
        form.AddField("bundle", GameConfig.bundleIdentifier);

        WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news.jsp", form);

        yield return www;

        if (www != null && www.isDone)
                {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("news error " + www.error);
            }
            else if (string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("news error " + "Unexpected unswer from server!");
            }
            else if(www.text != DownLoadedText)
                        {
                DownLoadedText = www.text;
                SupportRespond reply = null;
                try
                {
                    reply = JsonMapper.ToObject<SupportRespond>(DownLoadedText);
                }
                catch (JsonException)
                {
                }
                // A reply that is no support JSON is logged, and polling goes on after a full interval.
                if (reply == null)
                {
                    Debug.LogError("news error " + "Unexpected unswer from server!");
                    downloadingNews = false;
                    updateTimer = 0;
                    yield break;
                }

                // Only the first message is shown; a null or empty list keeps the current Text but
                // still adopts NextUpdate.
                if (reply.SupportMessages != null && reply.SupportMessages.Length > 0)
                    Text = reply.SupportMessages[0].Text;
                                
                updateInterval = reply.NextUpdate;
                    }
            }

        // Every exit after the wait resets the timer to 0, so the next poll waits a full interval.
        www = null;
        downloadingNews = false;
        updateTimer = 0;
    }

    public void Update()
    {
        if (!downloadingNews)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > updateInterval)
            {
                downloadingNews = true;
                StartCoroutine(SendUserText());
            }
        }
    }

    /// <summary>
    /// Calls Set on every active UILabelSupport found, which reapplies each skin.
    /// </summary>
    public static void Refresh()
    {
        UILabelSupport[] news = GameObject.FindObjectsOfType(typeof(UILabelSupport)) as UILabelSupport[];
        for (int i = 0; i < news.Length; ++i)
            news[i].Set();
    }

}
