/*
 * Fades this object's renderer materials when it comes between the main camera and the player car.
 * Every 0.1 seconds a ray from the camera toward the car is tested against this object's own
 * collider, and the result is written to blockView. Its setter starts a fade coroutine only when
 * the value changes and stops any fade still running, so fade in and fade out never run at once. A
 * fade moves alpha toward minFadeAlpha or 1 for a fixed time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadableOnBlockView : MonoBehaviour {

	public float viewDistance = 200;
	public float minFadeAlpha = 0.2f;
	public float fadeSpeed = 10;
	/// <summary>
	/// Only materials with a _Color property are kept, because the fades write material.color.
	/// </summary>
	List<Material> _materials = new List<Material>();

	Transform _camera;
	Collider _collider;
	Renderer _renderer;
	Ray _ray = new Ray();
	RaycastHit _hit;

	Transform _playerCar;
	bool _blockView;
	bool blockView{
		get{
			return _blockView;
		}
		set{
			if(value != _blockView){
				if(_fadeOp != null){
					StopCoroutine(_fadeOp);
					_fadeOp = null;
				}
				if(value){
					_fadeOp = StartCoroutine(_FadeOut());
				}
				else{
					_fadeOp = StartCoroutine(_FadeIn());
				}
			}
			// The field is stored even when unchanged, but a coroutine starts only on a change.
			_blockView = value;
		}
	}

	Coroutine _fadeOp;

	// Use this for initialization
	void Start () {
		_camera = Camera.main.transform;
		_collider = GetComponent<Collider>();
		_renderer = GetComponent<Renderer>();
		// Without a renderer there is nothing to fade, so the component turns itself off and the
		// check loop never starts.
		if(!_renderer){
			enabled = false;
			return;
		}
		// Renderer.materials gives this renderer its own material copies, so fading leaves other
		// objects that share the materials untouched.
		foreach(Material mat in _renderer.materials){
			if(mat.HasProperty("_Color"))
				_materials.Add(mat);
		}

		StartCoroutine(_CheckBlockViewLoop());
	}

	IEnumerator _CheckBlockViewLoop(){
		while(true){
			if(!_playerCar){
				GameObject car = GameSession.Instance.playerCar;
				// With no player car yet, the object is shown as unblocked and the loop polls
				// again later; once found, the car transform is cached.
				if(!car){
					blockView = false;
					yield return new WaitForSeconds(0.1f);
					continue;
				}
				_playerCar = car.transform;
			}

			_ray.origin = _camera.position;
			_ray.direction = (_playerCar.position - _camera.position).normalized;
			// Hits count up to viewDistance from the camera, and no farther than the car.
			if(_collider.Raycast(_ray, out _hit, Mathf.Min(viewDistance, Vector3.Distance(_camera.position, _playerCar.position)))){
				blockView = true;
			}
			else{
				blockView = false;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator _FadeIn(){
		int count = _materials.Count;
		// Runs for 1/fadeSpeed plus one second, 1.1 s at fadeSpeed 10; each frame alpha closes the
		// fraction deltaTime*fadeSpeed of the remaining gap, about 0.17 at 60 fps.
		float timeout = 1f/fadeSpeed+1;
		while(timeout > 0){
			for(int i = 0; i < count; ++i){
				Color c = _materials[i].color;
				c.a = Mathf.Lerp(c.a, 1, Time.deltaTime * fadeSpeed);
				_materials[i].color = c;
			}
			timeout -= Time.deltaTime;
			yield return null;
		}
		_fadeOp = null;
	}

	IEnumerator _FadeOut(){
		int count = _materials.Count;
		float timeout = 1f/fadeSpeed+1;
		while(timeout > 0){
			for(int i = 0; i < count; ++i){
				Color c = _materials[i].color;
				c.a = Mathf.Lerp(c.a, minFadeAlpha, Time.deltaTime * fadeSpeed);
				_materials[i].color = c;
			}
			timeout -= Time.deltaTime;
			yield return null;
		}
		_fadeOp = null;
	}
	
}
