/*
 * On click, a button calls a named method through SendMessage on the selected item of a
 * UIGridSelected. When an item is selected, it shows or hides its textures and turns its collider
 * on or off, depending on whether that car has any body textures. When the car has some, it also
 * plays the "SprayCan" animation. Awake stores the newest instance in the static Instance.
 */
using UnityEngine;

public class UIButtonSendMessageToGridSelected : MonoBehaviour {
	
	public UIGridSelected grid;
	public string function;

	public static UIButtonSendMessageToGridSelected Instance;
	void Awake ()
	{
		Instance = this;
	}

	private Collider _collider;
	/// <summary>
	/// Cached on first use; "new" hides the inherited Component.collider member.
	/// </summary>
	public new Collider collider{
		get{
			if(_collider == null)
				_collider = GetComponent<Collider>();
			return _collider;
		}
	}

	void Start ()
	{
	
	}
	
	/// <summary>
	/// Does nothing while no grid is set or nothing is selected.
	/// </summary>
	void OnClick()
	{
		if(grid != null && grid.Selected != null){
			grid.Selected.SendMessage(function);
		}
	}

    /// <summary>
    /// An item without CarInformations leaves the button unchanged. Play with layer -1 and time 0
    /// restarts the state from its beginning.
    /// </summary>
    public void OnSelectItem(GameObject car)
    {
        CarInformations cInfo = car.GetComponent<CarInformations>();
        if(cInfo != null){
            if(cInfo.allBodyTexturesNames.Length > 0){
                UITextureDynamic[] textures = gameObject.GetComponentsInChildren<UITextureDynamic>();
                foreach(UITextureDynamic texture in textures){
                    texture.enabled = true;
                }
                collider.enabled = true;
                Animator animator = gameObject.GetComponent<Animator>();
                if(animator){
                    animator.Play("SprayCan",-1,0);
                }
            }
            else{
                UITextureDynamic[] textures = gameObject.GetComponentsInChildren<UITextureDynamic>();
                foreach(UITextureDynamic texture in textures){
                    texture.enabled = false;
                }
                collider.enabled = false;
            }
        }
    }
}
