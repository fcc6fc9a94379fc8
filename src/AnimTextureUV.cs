/*
 * Plays a sprite sheet as a flipbook on the renderer's main texture. At framesPerSecond it
 * advances index, wraps after totalFrames, scales the texture to one tile and offsets it to that
 * tile. It runs only while visible, because the visibility callbacks switch the component on and
 * off.
 */
using UnityEngine;

public class AnimTextureUV : MonoBehaviour
{

    public int uvAnimationTileX = 24; //number of columns of the sprite sheet
    public int uvAnimationTileY = 1; //number of rows of the sprite sheet
    public float framesPerSecond = 10.0f;
    public int index = -1;
    public int totalFrames;
    float lastTime;

    // Use this for initialization
    void Start()
    {
        // Computed once, so later changes to the tile counts do not change the frame count.
        totalFrames = uvAnimationTileX * uvAnimationTileY;
        lastTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        float currTime = Time.time;
        float d = currTime - lastTime;
        if (d < 1.0f / framesPerSecond)
            return;
        lastTime = currTime;

        // index starts at -1, so the first frame shown is 0.
        if (index < totalFrames - 1)
            index++;
        else
            index = 0;

        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
       
        float u = index % uvAnimationTileX;
        float v = index / uvAnimationTileX;
         
        // Rows are counted from the top of the texture. For example, on a 4x2 sheet at index 5, u
        // is 1 and v is 1, size is (0.25, 0.5) and the offset is (0.25, 0).
        var offset = new Vector2(u * size.x,  1 - size.y - v * size.y);

        renderer.material.SetTextureOffset ("_MainTex", offset);
        renderer.material.SetTextureScale ("_MainTex", size);
        
    }

    void reset()
    {
        index = 0;
        lastTime = Time.time;
        Debug.Log("reset tex");
    }

    void OnBecameVisible()
    {
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }
}
