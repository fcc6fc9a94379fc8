/*
 * Loads a Texture2D from Resources by file name and shows it through a UITexture on the same
 * GameObject. When shareMaterial is set, all instances share one Material per key. Set builds the
 * path and falls back to defaultFile when the load fails; with no texture and no default, it gives
 * the UITexture a blank material. SetTexture shows a caller's texture and records it in
 * overrideFile, so re-enabling through Set2 keeps it. The next File assignment clears overrideFile
 * and reloads even if the name is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UITextureDynamic : MonoBehaviour 
{
	/// <summary>
	/// Keyed by file name plus shader name for the main file, and by defaultFile alone for the
	/// fallback.
	/// </summary>
	private static Dictionary<string, Material> sharedMaterials = new Dictionary<string, Material>();
	
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,		
	}
	
	public bool localize;
	public string defaultFile;

	[SerializeField] 
	private string file;
	
	private UITexture texture;
	
	private string oldFile;
	
	[SerializeField] 
	private bool isVideo = false;

	public Shader shader;
	
	private Texture2D overrideFile = null;
	
	public Pivot pivot = Pivot.Center;
	
	[SerializeField]
	private Color color = Color.white;

	public List<Vector2> uv = new List<Vector2>();
    public bool shareMaterial = true;

	/// <summary>
	/// Reloads when the name changes or an override is active; the override is cleared in every
	/// case.
	/// </summary>
	public string File
	{
		get
		{
			return file;
		}
		set
		{
			if((file != value) || overrideFile != null)
			{
				file = value;			
				Set();
			}
			overrideFile = null;
		}
	}

	/// <summary>
	/// Creates the UITexture through Set if it is missing before applying the colour.
	/// </summary>
	public Color TextureColor{
		get
		{
			return color;
		}
		set
		{
			color = value;
			if(texture == null)
			{
				Set();
			}
			texture.color = color;
		}
	}

	public UITexture Texture
	{
		get
		{			
			return texture;
		}
	}
	
	public bool IsVideo
	{
		get
		{
			return isVideo;
		}
		set
		{
			isVideo = value;
		}
	}
	
	void Awake()
    {
        if(shader == null)
        {
            shader = Shader.Find("Unlit/Transparent Colored");
        }

        if(texture == null)
		{
			Set();
		}
	}
	
	/// <summary>
	/// Reapplies the override texture when one is set, otherwise reloads from file.
	/// </summary>
	public void Set2()
	{
		if(overrideFile)
		{
			SetTexture(overrideFile);
		}
		else
		{
			Set();
		}
	}

    /// <summary>
    /// Example: with resolution r and localize on for language L, the path is theme1/r/L/file;
    /// otherwise it is theme1/r/file.
    /// </summary>
    public void Set()
    {
        if(shader == null)
        {
            shader = Shader.Find("Unlit/Transparent Colored");
        }

        string theme = "theme1";
        string res = QualityManager.gui_theme_reselution;
        
        texture = gameObject.GetComponent<UITexture>();
        
        if(texture == null)        
        {
            texture = gameObject.AddComponent<UITexture>();
        }
        // The UITexture's enabled state follows this component's.
        texture.enabled = enabled;
        
        texture.pivot = (UIWidget.Pivot) pivot;
        texture.color = color;
        texture.uv = uv;		

		string pullname = theme+"/"+res+"/"+file;
        if(localize)
        {
			pullname = theme+"/"+res+"/"+Translations.CurrentLanguage+"/"+file;
        }
        
        Texture2D tex = (Texture2D)Resources.Load(pullname,typeof(Texture2D));
        if(tex != null)
        {
	        string key = file + shader.name;		
	        // A cached material is reused only if it has not been destroyed. mainTexture is then
	        // set on that material itself, which affects every UITexture using it.
	        if (shareMaterial && sharedMaterials.ContainsKey(key) && sharedMaterials[key] != null)
	        {
		        texture.material = sharedMaterials[key];
	        }
	        else
	        {
		        Material mat = new Material(shader);
		        
                if(shareMaterial)
			        sharedMaterials[key] = mat;
		        texture.material = mat;
	        }            
            texture.material.mainTexture = tex;
        }
        else if(!string.IsNullOrEmpty(defaultFile) )
        {
            // The fallback path is never localized and is skipped when it equals file; if it also
            // fails to load, the material is left as it was.
            if(defaultFile != file)
            {
                pullname = theme+"/"+res+"/"+defaultFile;
                tex = (Texture2D)Resources.Load(pullname,typeof(Texture2D));

                if(tex != null)
                {
                    if (shareMaterial && sharedMaterials.ContainsKey(defaultFile) && sharedMaterials[defaultFile] != null)
                    {
                        texture.material = sharedMaterials[defaultFile];
                    }
                    else
                    {
                        Material mat = new Material(shader);
                        
                        if(shareMaterial)
                            sharedMaterials[defaultFile] = mat;
                        texture.material = mat;
                    }            
                    texture.material.mainTexture = tex;
                }
            }
        }
        else if(texture)
        {
            texture.material = new Material(shader);
        }
        
        oldFile = file;
    }
	
	/// <summary>
	/// Keeps the x scale and sets y to x × height / width. Example: x 2 with 1920 × 1080 gives y
	/// 1.125; a width of 0 is ignored.
	/// </summary>
	public void SetVideoSize(int width, int height)
	{
		if(width != 0)
			this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.x * height/width,this.transform.localScale.z);
	}
	
	public void SetMaterial(Material m)
	{
		texture.material = m;
	}
	
	/// <summary>
	/// Sets mainTexture on whatever material the UITexture already has, possibly a shared one, and
	/// creates a material only when there is none.
	/// </summary>
	public void SetTexture(Texture2D t)
	{
        if(shader == null)
        {
            shader = Shader.Find("Unlit/Transparent Colored");
        }

        overrideFile = t;
        
        texture = gameObject.GetComponent<UITexture>();
        
        if(texture == null)        
        {
            texture = gameObject.AddComponent<UITexture>();
        }
        texture.enabled = enabled;
		
		texture.pivot = (UIWidget.Pivot) pivot;
		texture.color = color;

        if(t != null)
        {
            if(texture.material == null)
            {
                texture.material = new Material(shader);
            }
            texture.material.mainTexture = t;
        }
		oldFile = file;
	}
	
	public void MarkAsChanged()
	{
		if(texture)
		{
			texture.MarkAsChanged();
		}
	}

	void Start () {
		
	}
	
	/// <summary>
	/// OnDisable drops the reference, so this rebuilds through Set2 and an override texture
	/// survives a disable and enable.
	/// </summary>
	void OnEnable()
	{
		if(texture == null)
			Set2();
		
		if(texture)
			texture.enabled = true;

		UITexture tex = GetComponent<UITexture>();
		if(tex)
		{
			tex.enabled = true;
		}
	}
	
	void OnDisable()
	{
		if(texture)
			texture.enabled = false;
		texture = null;

		UITexture tex = GetComponent<UITexture>();
		if(tex)
		{
			tex.enabled = false;
		}
	}
	
	void OnDestroy()
    {
        texture = null;
    }
	/// <summary>
	/// Assigning enabled also runs OnEnable or OnDisable, which toggles the UITexture again.
	/// </summary>
	public void SetEnabled(bool state)
	{
		enabled = state;

		if(texture == null)
			texture = gameObject.GetComponent<UITexture>();
			
		if(texture)
		{
			texture.enabled = state;
		}
	}
	
	public void ChangeHeightToAspectRatio()
	{
		if(texture != null)
		{
			texture.ChangeHeightToAspectRatio();
		}
	}

	public void ChangeWidthToAspectRatio()
	{
		if(texture != null)
		{
			texture.ChangeWidthToAspectRatio();
		}
	}
}
