/*
 * Collects the club fields from the input widgets, checks that a name was entered and passes a
 * DriftClub built from them to DriftClubManager.CreateClub, with OnCreateClubDone as the callback.
 * The create button and the in-progress button work as a pair: only one is visible at a time, and
 * the in-progress one covers a pending request. OnCreateClubDone and OnBuyClubFailed swap them
 * back. A picked album image arrives through the Prime31 album chooser event, which is subscribed
 * only while the form is enabled. It is scaled, loaded as a texture and held in imageToBeUploaded
 * until the upload dialog confirms or cancels it.
 */
using UnityEngine;

/// <summary>
/// Form for creating a club: name, title, description, password (a club with one is private),
/// country and an optional image from the album.
/// </summary>
public class ClubCreateGUI : MonoBehaviour
{
    public UIInput nameInput;
    public UIInput titleInput;
    public UIInput descInput;
    public UIInput passwordInput;

    public UIButtonMessage createButton;
    public UIButtonMessage createButtonInProgress;
    public UITexture clubImage;
    public UITexture countryFlag;

    /// <summary>
    /// Only the x value is used, as the target width when imageLoaded computes its scale ratio.
    /// </summary>
    Vector2 imageSize = new Vector2(256f, 256f);
    public bool buyInProgress = false;

    /// <summary>
    /// Holds the country name with the "flag_" prefix removed. It stays null until a country is
    /// picked, so a club created before that carries a null country.
    /// </summary>
    string selectedCountry;
    /// <summary>
    /// Sent with the club in OnCreateClicked whether or not _DoUploadOK has applied it to the
    /// preview. _DoUploadCancel sets it back to null.
    /// </summary>
    Texture2D imageToBeUploaded;

	void Start()
	{

	}

    void OnEnable()
    {
        // This is the level gate. At level 9 only the in-progress button is shown, and from level
        // 10 only the create button.
        int level = (int)GameData.Current.Level;
        createButton.gameObject.SetActive(level >= 10);
        createButtonInProgress.gameObject.SetActive(level < 10);
        // Added here and removed in OnDisable, so imageLoaded runs only while the form is active
        // and is not subscribed twice after a re-enable.
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
    }

    void OnDisable()
    {
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
    }

    void OnCreateClicked()
    {
        Debug.Log("OnCreateClicked");
        
        string vResult = validate();
        if(!string.IsNullOrEmpty(vResult))
        {
            GuiManager.ShowCreateClubError(vResult);
            return;
        }

        buyInProgress = true;

        // The privacy flag comes from the password length. An empty password makes the club
        // public, and any text makes it private.
        DriftClub club = new DriftClub {
            name = nameInput.text,            
            title = titleInput.text,
            description = descInput.text,
            password = passwordInput.text,
            isPublic = passwordInput.text.Length == 0,
            image = imageToBeUploaded,
            country = selectedCountry,
        };

        DriftClubManager.instance.CreateClub(club, OnCreateClubDone);

        // The buttons are swapped so that no second request can be sent before OnCreateClubDone
        // reports back.
        createButton.gameObject.SetActive(false);
        createButtonInProgress.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores the create button but leaves buyInProgress unchanged.
    /// </summary>
    void OnBuyClubFailed(string reason)
    {
        createButton.gameObject.SetActive(true);
        createButtonInProgress.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns an empty string when the input passes, or otherwise the message to show. The only
    /// rule is a name of at least one character, so "" fails and a single space passes.
    /// </summary>
    string validate()
    {
        string val = string.Empty;
        if(nameInput.text.Length < 1)
        {
            val = "Name is missing";
        }
        return val;
    }

    /// <summary>
    /// Clears buyInProgress, then runs the same validation and builds the same club from the
    /// current input as OnCreateClicked. It does not swap the buttons.
    /// </summary>
    void OnBuyClubSucceed()
    {
        buyInProgress = false;

        Debug.Log("OnBuyClubSucceed");
        
        string vResult = validate();
        if(string.IsNullOrEmpty(vResult))
        {
            DriftClub club = new DriftClub {
                name = nameInput.text,
                title = titleInput.text,
                description = descInput.text,
                password = passwordInput.text,
                isPublic = passwordInput.text.Length == 0,
                image = imageToBeUploaded,
                country = selectedCountry,
            };
            
            DriftClubManager.instance.CreateClub(club, OnCreateClubDone);
        }
        else {
            GuiManager.ShowCreateClubError(vResult);
        }
    }

    /// <summary>
    /// A null or empty error means success, but it is treated as confirmed only when the manager's
    /// ownedClub is set. On success the buttons stay in the in-progress state. On error they are
    /// restored and buyInProgress is cleared.
    /// </summary>
    void OnCreateClubDone(string error)
    {
        Debug.Log("Create club done : " + error);
        if (string.IsNullOrEmpty(error))
        {
            if (DriftClubManager.instance.ownedClub != null)
            {
                string msg = DriftClubManager.instance.ownedClub.club_info.name + " Club created successfully.";
                GuiManager.ShowCreateClubMessage(gameObject, msg);

                InAppRecieptManager.GetConsumable();
            }
            else
            {
                Debug.LogError("OnCreateClubDone owned club is null");
            }
        }
        else
        {
            GuiManager.ShowCreateClubError(error);
            buyInProgress = false;
            createButton.gameObject.SetActive(true);
            createButtonInProgress.gameObject.SetActive(false);
        }
    }

    void OnCreateClubOK()
    {
        ClubGUI.instance.OpenMyClub();
    }

    void SelectClubCountry()
    {
        GameObject go = GuiManager.PushGui("CountrySelection", "(DriftClub)");
        var countrySelectionPopup = go.GetComponent<CountrySelection>();
        countrySelectionPopup.OnSelection = OnCountrySelection;
    }

    void OnCountrySelection(string country)
    {
        // For example, "flag_de" is stored as "de", while the full name still builds the texture
        // path "flags/flag_de".
        selectedCountry = country.Replace("flag_", string.Empty);
        countryFlag.GetComponent<UITextureDynamic>().File = "flags/" + country;
    }

    void SelectClubImage()
    {
        // Returns at once, and the chosen path arrives later through albumChooserSucceededEvent in
        // imageLoaded.
        Prime31.EtceteraAndroid.promptForPictureFromAlbum("albumImage.png");
    }

    void SetClubImage(Texture2D image)
    {
        if (clubImage != null && image != null)
        {
            // Each call creates a new material that wraps the texture in the unlit transparent
            // shader.
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = image;

            clubImage.material = mat;
        }
    }

    void SelectCountryFlag()
    {
    }

    public void imageLoaded(string imagePath)
    {
        if (string.IsNullOrEmpty(imagePath))
        {
            Debug.LogError("imagePath is null");
            return;
        }
        Debug.Log("albumChooserSucceededEvent: " + imagePath);
        var origSize = Prime31.EtceteraAndroid.getImageSizeAtPath(imagePath);
        Debug.Log("image size: " + origSize);

        // scale for better performance and higher user generated image privacy
        float newWidth = imageSize.x;
        // The ratio is the target width over the original width. A 1024-pixel-wide photo, for
        // example, gives 256 / 1024 = 0.25. The file at imagePath is then read back as a texture.
        Prime31.EtceteraAndroid.scaleImageAtPath(imagePath, newWidth / origSize.x);

        Texture2D texture = Prime31.EtceteraAndroid.textureFromFileAtPath(imagePath);
        if (texture != null)
        {
            imageToBeUploaded = texture;

            // The dialog gets this gameObject along with the texture. _DoUploadOK shows the image
            // in the preview, and _DoUploadCancel discards it.
            GuiManager.ShowUploadImageMessage(gameObject, imageToBeUploaded);
        }
        else
        {
            Debug.LogError("EtceteraAndroid.textureFromFileAtPath : " + imagePath + " is null...");
        }
    }

    void _DoUploadOK()
    {
        if (imageToBeUploaded != null)
        {
            SetClubImage(imageToBeUploaded);
        }
    }

    void _DoUploadCancel()
    {
        imageToBeUploaded = null;
    }
}
