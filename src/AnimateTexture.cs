/*
 * Car effect that cycles a texture array through one material property at fps. StartEffect finds
 * the renderer, checks the textures, caches the material and property ID and shows frame 0. Until
 * then Update does nothing, because _lastIndex stays -1. After that, the frame is taken from the
 * elapsed time.
 */
using UnityEngine;

public class AnimateTexture : CarEffect {

    public Renderer myRenderer;
    //animation fps
    public int fps = 10;
    // texture's name
    public string textureName = "_MainTex";
    public Texture2D[] textures;
    Material _material;
    int _texId;

    private float elapsed = 0f;

    Renderer _renderer;
    /// <summary>
    /// Caches GetComponent&lt;Renderer&gt; and hides the inherited member.
    /// </summary>
    public new Renderer renderer
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            return _renderer;
        }
    }

    void Awake ()
    {
        
    }

    public override void StartEffect()
    {
        // A renderer assigned in the inspector (e.g. a child's) is kept.
        if (!myRenderer) myRenderer = this.renderer;
        // Set to -1 first, so a start that fails leaves Update idle.
        _lastIndex = -1;

        if (!myRenderer) {
           myRenderer = this.GetComponent<Renderer>();
            if (!myRenderer) {
                Debug.LogError("no Renderer is assigned");
                enabled = false;
                return;
            }
        }

        if (textures.Length <= 0) {
            Debug.LogError("no textures are assigned");
            enabled = false;
            return;
        }
        
        // Renderer.material gives this renderer its own material instance, so other renderers that
        // share the asset are not changed.
        _material = myRenderer.material;

        //get texture property's id
        _texId = Shader.PropertyToID(textureName);

        FirstTexture();
    }

    void OnEnable ()
    {
    }

    int _lastIndex = -1;

    void Update ()
    {
        if (textures == null) return;
        if(_lastIndex == -1)
           return;

        elapsed += Time.deltaTime;

        // With fps 10 and 4 textures, an elapsed time of 0.25 gives frame 2 and 0.42 gives 4 % 4 =
        // 0.
        int i = (int)(elapsed * fps) % textures.Length;
        if ( i!= _lastIndex) {
            _material.SetTexture(_texId, textures[i]);
            _lastIndex = i ;
            if(i==0)
            {
                // Restarting elapsed on each wrap keeps it small instead of letting it grow for
                // the whole effect.
                elapsed = Time.deltaTime;
            }
        }
    }

    void FirstTexture()
    {
        _material.SetTexture(_texId, textures[0]);
         _lastIndex = 0;
    }
}
