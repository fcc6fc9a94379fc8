/*
 * Records an item's starting scale, position and backImage scale on the first Awake, then
 * collapses its height to zero.
 */
using UnityEngine;
#pragma warning disable 0109
public class BetterListItem : MonoBehaviour
{
    public float backborder = 0.01f;
    public GameObject backImage;
    public int imgsize = 100;
    protected bool inited;
    protected Vector3 targetScale;

    Vector3 imageScale;
    Vector3 targetPosition;
    protected void Awake()
    {
        // The guard stops a second call from saving the already flattened scale over targetScale.
        if (inited) return;
        inited = true;
        targetScale = transform.localScale;
        if (backImage)
        {
            imageScale = backImage.transform.localScale;
        }
        targetPosition = transform.localPosition;
        transform.localScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
