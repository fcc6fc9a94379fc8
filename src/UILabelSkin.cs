/*
 * Holds label styling: per-language font names, effect, colours, password, line limits, pivot and
 * a content type. AssignDataToLabel applies this styling to a UILabel. It picks a font name for
 * either the current translation language (when _language is Automatic) or the fixed _language. It
 * then loads the font from Resources under a theme and resolution read from EncryptedPlayerPrefs.
 * The content type decides whether the text comes from a translation key, the literal string or
 * PlayerPrefsWrapper. A missing font name or a failed load leaves font, text and style unchanged.
 */
using UnityEngine;
using System;

public class UILabelSkin : ScriptableObject 
{
    private FontsAtlas[] oldFonts;
    
    [Serializable]
    public class FontsAtlas
    {
        public LanguageCode language;
        public string font;
    }
    
    public enum Effect
    {
        None,
        Shadow,
        Outline
    }
    
    /// <summary>
    /// Selects how AssignDataToLabel reads textKey; GameSettings has no branch, so it leaves the
    /// text unchanged.
    /// </summary>
    public enum Type
    {
        None,
        Localization,
        PlayerPrefInt,
        PlayerPrefString,
        GameSettings
    }
    
    public Type type;
    public FontsAtlas[] fonts;
    
    /// <summary>
    /// Automatic follows Translations.CurrentLanguage; any other value fixes the font language.
    /// </summary>
    [SerializeField]
    private LanguageCode _language;
    
    [SerializeField]
    private Effect _effect;
    
    [SerializeField]
    private Color _effectColor = Color.black;
    
    [SerializeField]
    private Color _color = Color.white;
    
    public bool password;
    public bool DoTranslate = true;

    public float lineWidth;
    public int lineCount;

    [SerializeField]
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

    /// <summary>
    /// Copied to label.mFixArabic; the Text setters of the news and support labels also read it to
    /// decide Arabic processing by language.
    /// </summary>
    [SerializeField]
    public bool FixArabic = false;

    public LanguageCode language
    {
        get
        {
            return _language;
        }
        set
        {
            _language = value;
            
        }
    }
    
    public Effect effect
    {
        get
        {
            return _effect;
        }
        set
        {
            if(_effect != value)
            {
                _effect = value;
            }
        }
    }
    
    public Color effectColor
    {
        get
        {
            return _effectColor;
        }
        set
        {
            _effectColor = value;
            
        }
    }
    
    public Color color 
    {
        get 
        {           
            return _color;
        }
        set
        {
            if(_color != value)
            {
                _color = value;
            }
        }
    }

    public UIWidget.Pivot Pivot
    {
        get
        {
            return pivot;
        }
    }
    
    /// <summary>
    /// Returns the first entry whose language matches, otherwise the first entry's font. Null or
    /// empty fonts give an empty string. Example: entries EN and AR with code FR return the EN
    /// font.
    /// </summary>
    private string getFont(LanguageCode code)
    {   
        if(fonts == null)
            return string.Empty;
        
        for(int i=0;i < fonts.Length;++i)
        {
            if(fonts[i].language == code)
            {
                return fonts[i].font;
            }
        }
        
        if(fonts.Length > 0)
        {
            return fonts[0].font;
        }
        
        return string.Empty;
    }
    
    public void AssignDataToLabel(UILabel label,string textKey,string defaultValue)
    {
        LanguageCode code = Translations.CurrentLanguage;
        
        string font = string.Empty;
        
        if(_language == LanguageCode.Automatic)
        {
            font = getFont(code);
        }
        else
        {
            font = getFont(_language);
        }
        
        // An empty font name returns before anything on the label changes, including mFixArabic.
        if(font == string.Empty)
            return;
        
        // Example: with both preferences unset, the path is "theme1/HD/" followed by the font
        // name.
        string theme = EncryptedPlayerPrefs.GetString("gui_theme","theme1");
        string res = EncryptedPlayerPrefs.GetString("gui_theme_reselution","HD");

        label.mFixArabic = FixArabic;

        UIFont uiFont = (UIFont)Resources.Load(theme+"/"+res+"/"+font,typeof(UIFont));
        
        if(uiFont != null)
        {
            label.font = uiFont;
            
	        // A Localization skin with an empty key leaves the text alone; with a key, Arabic
	        // fixing is also turned on when the current language is AR.
	        if(type == Type.Localization && textKey != string.Empty)
	        {
		        label.mFixArabic |= Translations.CurrentLanguage == LanguageCode.AR;
                label.text = Translations.Get(textKey);                
	        }
	        else if(type == Type.None)
	        {
		        label.text = textKey;
	        }
	        else if(type == Type.PlayerPrefString)
	        {
		        label.text = PlayerPrefsWrapper.GetString(textKey,string.Empty);
		        if(label.text == string.Empty)
			        label.text = defaultValue;
	        }
	        else if(type == Type.PlayerPrefInt)
	        {
		        // -1 marks a missing value, so a stored -1 looks the same as missing. Example:
		        // missing with default "5" shows "5", stored 3 shows "3", and missing with an
		        // empty default clears the text. A non-numeric default makes int.Parse throw.
		        int stored = PlayerPrefsWrapper.GetInt(textKey,-1);
		        if(stored == -1 && defaultValue != string.Empty)
		        {
			        label.text = int.Parse(defaultValue).ToString();
		        }
		        else if(stored != -1)
		        {
			        label.text = stored.ToString();
		        }
		        else
		        {
			        label.text = string.Empty;
		        } 
	        }
            
	        // Cast by underlying value, so Effect's order must match UILabel.Effect.
	        label.effectStyle = (UILabel.Effect)effect;
	        label.effectColor = effectColor;
	        label.color = color;
	        label.password = password;
	        label.lineWidth = lineWidth;
	        label.maxLineCount = lineCount;
			label.pivot = pivot;
        }
            
        oldFonts = new FontsAtlas[fonts.Length];
    }
}
