/*
 * Swaps one material slot on a car body's renderer between two brake materials, depending on
 * whether CarControl reports brake or handbrake input. The carBody setter caches the renderer, and
 * Start does the same for a body assigned in the inspector.
 */
using UnityEngine;

public class BrakeLight : MonoBehaviour {
	[SerializeField]
	GameObject _carBody;
	public GameObject carBody
	{
		set {
			_carBody = value;
			if(_carBody){
				carBody_renderer = _carBody.GetComponent<Renderer>();
			}
		}
		
		get {
			return _carBody;
		}
	}

	public Material[] brakeMaterials;
	private CarControl car;
	public int brakeMaterialIndex;
	Renderer carBody_renderer;
	// Use this for initialization
	void Start () {
		car = gameObject.GetComponent<CarControl>();
		if (_carBody && carBody_renderer == null) {
			carBody_renderer = _carBody.GetComponent<Renderer>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (carBody == null) {
			return;
		}

		if (car.brakeInput > 0 || car.handbrakeInput > 0) {
			Material[] materials = carBody_renderer.materials;
			// brakeMaterials[1] is used while braking and [0] otherwise; the edited array is
			// assigned back through renderer.materials, which is what applies the change.
			materials[brakeMaterialIndex] = brakeMaterials[1];
			carBody_renderer.materials = materials;
		}
		else {
			Material[] materials = carBody_renderer.materials;
			materials[brakeMaterialIndex] = brakeMaterials[0];
			carBody_renderer.materials = materials;
		}
	}
}
