/*
 * Glow enables the children named "icon" through utiles and schedules UnGlow to disable them two
 * seconds later.
 */
using UnityEngine;

public class BFGTrigger : MonoBehaviour {

	
	public void Glow(){
		utiles.enableChildrenByName(transform,true, "icon");
		Invoke ("UnGlow", 2f);
	}
	public void UnGlow(){
		utiles.enableChildrenByName(transform,false, "icon");
	}
	
}
