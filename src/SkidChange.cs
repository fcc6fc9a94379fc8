using UnityEngine;

/* it will change the color of the dirt projector based on the scene's snow or sand parameter */
public class SkidChange : MonoBehaviour {
	CarVisuals carVisuals;
	private bool onGrass;
	public bool OnGrass {
		get {
			return onGrass;
		}
		// Also copies the value to CarVisuals and reapplies the tint, so this relies on Start
		// having already run.
		set {
			carVisuals.onGrass = onGrass = value;
			ApplySandAndSnow();
		}
	}
	// Use this for initialization
	void Start () {
		 carVisuals = gameObject.GetComponent<CarVisuals>();
	}

	void ApplySandAndSnow(){
		bool snow = SceneParameters.ParamExist("Snow");
		bool sand = SceneParameters.ParamExist("Sand");
		// On grass the sand tint is suppressed, but snow still applies.
		sand = sand && !onGrass;
		// it will find the child with the transform and true/false on this variable
		utiles.enableChildrenByName(gameObject.transform, snow || sand, "Projector_Dirt");

		// true only when we play in snow or sand area
		if (snow || sand) {
			Projector pro = utiles.findChildByName<Projector>(gameObject.transform, "Projector_Dirt");
			if (pro != null && pro.material != null) {
				pro.enabled = true;
				// Snow takes priority when a scene has both parameters; the colours are RGBA
				// bytes.
				if (snow) {
					pro.material.color = new Color32(158,170,178,217);
				} else {
					// else part means in Sand scene it will apply brown color particles
					pro.material.color = new Color32(204,120,66,200);
				}
			}
		} else {
			Projector pro = utiles.findChildByName<Projector>(gameObject.transform, "Projector_Dirt");
			if (pro != null && pro.material != null) {
				pro.enabled = false;
			}
		}
	}
}
