/*
 * Builds the visible content of one flag choice from a prefab and switches it between a dimmed
 * look and a highlighted look. createContent destroys the existing children, instantiates the
 * prefab under this object, fills its country label and flag texture from fileName, and records
 * the prefab's scale. OnSelectItem and OnUnSelectItem then change the color and the scale of the
 * first child, measured against that recorded scale. selected keeps the current state, so content
 * built again later gets the same look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class flagInformation : MonoBehaviour
{
    public string fileName;

    private Vector3 originalScale = Vector3.one;

    private bool selected = false;

    private static Action<GameObject> arm;

    private void Start()
    {
    }

    public void clearContent()
    {
        // Children are copied to a list first, so destroying them does not disturb the loop over
        // the transform.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform childTransform in base.transform)
        {
            children.Add(childTransform.gameObject);
        }
        children.ForEach(delegate(GameObject child)
        {
            UnityEngine.Object.DestroyImmediate(child);
        });
    }

    public void createContent(GameObject flagPref)
    {
        this.clearContent();
        if (flagPref)
        {
            GameObject content = UnityEngine.Object.Instantiate(flagPref) as GameObject;
            // DontSaveInEditor keeps the generated content out of the saved scene.
            content.hideFlags = HideFlags.DontSaveInEditor;
            content.transform.parent = base.transform;
            content.transform.localPosition = Vector3.zero;
            UILabelDynamic countryName = utiles.findChildByName<UILabelDynamic>(content, "Country Name", false);
            // Drops the first five characters of fileName. For example, "flag_fr" gives the text
            // key "fr".
            countryName.TextKey = this.fileName.Remove(0, 5);
            UITextureDynamic flagTexture = utiles.findChildByName<UITextureDynamic>(content, "Flag", false);
            flagTexture.File = this.fileName;
            this.originalScale = content.transform.localScale;
            if (this.selected)
            {
                this.OnSelectItem();
            }
            else
            {
                this.OnUnSelectItem();
            }
        }
    }

    private void OnUnSelectItem()
    {
        this.selected = false;
        UITextureDynamic flagTexture = base.transform.GetComponentInChildren<UITextureDynamic>();
        if (flagTexture != null)
        {
            flagTexture.TextureColor = new Color(0.5f, 0.5f, 0.5f, 0.25f);
            // Only child 0, the content createContent placed, is rescaled. It is set back to the
            // recorded scale here and to 1.5 times that scale when selected.
            base.transform.GetChild(0).localScale = this.originalScale;
        }
        UILabelDynamic label = base.transform.GetComponentInChildren<UILabelDynamic>();
        if (label != null)
        {
            label.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
        }
    }

    private void OnSelectItem()
    {
        this.selected = true;
        UITextureDynamic flagTexture = base.transform.GetComponentInChildren<UITextureDynamic>();
        if (flagTexture != null)
        {
            flagTexture.TextureColor = new Color(1f, 1f, 1f, 1f);
            base.transform.GetChild(0).localScale = this.originalScale * 1.5f;
        }
        UILabelDynamic label = base.transform.GetComponentInChildren<UILabelDynamic>();
        if (label != null)
        {
            label.color = Color.white;
        }
    }
}
