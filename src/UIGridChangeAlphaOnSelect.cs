/*
 * Handles grid select and unselect messages by setting the alpha of every UISprite and UILabel
 * under the target to selectedAlpha or unselectedAlpha, keeping their RGB. When no target is
 * assigned, the component's own GameObject is used. The component's enabled flag follows the
 * selection: set on select, cleared on unselect.
 */
using UnityEngine;

public class UIGridChangeAlphaOnSelect : MonoBehaviour {

	public GameObject target;
	public float selectedAlpha;
	public float unselectedAlpha;

	void Start ()
	{
	
	}
	
	void OnSelectItem ()
    {
        enabled = true;
		// Unity's bool conversion also treats a destroyed target as missing, so this falls back to
		// the own GameObject then.
		GameObject TheTarget = !target ? gameObject:target;
        UISprite[] sprites = TheTarget.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            Color color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,selectedAlpha);
            sprite.color = color;
        }
        UILabel[] labels = TheTarget.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            Color color = new Color(label.color.r,label.color.g,label.color.b,selectedAlpha);
            label.color = color;
        }
	}

    void OnUnSelectItem()
    {
        enabled = false;
		GameObject TheTarget = !target ? gameObject:target;
        UISprite[] sprites = TheTarget.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            Color color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, unselectedAlpha);
            sprite.color = color;
        }
        UILabel[] labels = TheTarget.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            Color color = new Color(label.color.r, label.color.g, label.color.b, unselectedAlpha);
            label.color = color;
        }
    }
}
