using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One flag cell in the country picker. Selected cells are full color and 1.5 times larger;
/// unselected ones are dimmed and translucent.
/// </summary>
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
        // Children are collected first, so destroying them does not alter the transform being
        // enumerated.
        List<GameObject> list = new List<GameObject>();
        foreach (Transform transform in base.transform)
        {
            list.Add(transform.gameObject);
        }
        list.ForEach(delegate(GameObject child)
        {
            // DestroyImmediate removes children at once, before createContent adds the new one.
            // That keeps GetChild(0) pointing at the fresh content.
            UnityEngine.Object.DestroyImmediate(child);
        });
    }

    public void createContent(GameObject flagPref)
    {
        this.clearContent();
        if (flagPref)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(flagPref) as GameObject;
            // Content built in the editor is not saved into the scene.
            gameObject.hideFlags = HideFlags.DontSaveInEditor;
            gameObject.transform.parent = base.transform;
            gameObject.transform.localPosition = Vector3.zero;
            UILabelDynamic uILabelDynamic = utiles.findChildByName<UILabelDynamic>(gameObject, "Country Name", false);
            // Drops the first five characters of fileName, e.g. "flag_abc" gives "abc". Throws if
            // fileName is shorter than five.
            uILabelDynamic.TextKey = this.fileName.Remove(0, 5);
            UITextureDynamic uITextureDynamic = utiles.findChildByName<UITextureDynamic>(gameObject, "Flag", false);
            uITextureDynamic.File = this.fileName;
            // The scale is captured from the fresh content before selection applies its 1.5
            // factor.
            this.originalScale = gameObject.transform.localScale;
            // Reapplies the previous selection state to the rebuilt content.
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
        UITextureDynamic componentInChildren = base.transform.GetComponentInChildren<UITextureDynamic>();
        if (componentInChildren != null)
        {
            componentInChildren.TextureColor = new Color(0.5f, 0.5f, 0.5f, 0.25f);
            base.transform.GetChild(0).localScale = this.originalScale;
        }
        UILabelDynamic componentInChildren2 = base.transform.GetComponentInChildren<UILabelDynamic>();
        if (componentInChildren2 != null)
        {
            componentInChildren2.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
        }
    }

    private void OnSelectItem()
    {
        this.selected = true;
        UITextureDynamic componentInChildren = base.transform.GetComponentInChildren<UITextureDynamic>();
        if (componentInChildren != null)
        {
            componentInChildren.TextureColor = new Color(1f, 1f, 1f, 1f);
            // E.g. an original scale of 1 becomes 1.5. Unselecting restores the captured scale.
            base.transform.GetChild(0).localScale = this.originalScale * 1.5f;
        }
        UILabelDynamic componentInChildren2 = base.transform.GetComponentInChildren<UILabelDynamic>();
        if (componentInChildren2 != null)
        {
            componentInChildren2.color = Color.white;
        }
    }
}
