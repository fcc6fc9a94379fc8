/*
 * On the first enable, keeps the bats hidden until no object named Tutorial remains, then shows
 * them. After that the static played flag makes any later enable, in any instance, destroy the
 * bats instead.
 */
using UnityEngine;
using System.Collections;

public class HalweenBats : MonoBehaviour
{
	////////////////////////////////////////////
	
	public GameObject bats;

	////////////////////////////////////////////
	
	void Start()
	{
	}
	
	static bool played = false;
	
	void OnEnable(){
		if(!played)
			StartCoroutine(on_enable());
		else{
			Destroy(bats);
		}
	}
	
	System.Collections.IEnumerator on_enable()
	{
		bats.SetActive(false);
		while(GameObject.Find("Tutorial") != null){
			yield return new WaitForSeconds(0.2f);
		}
		bats.SetActive(true);
		
		if(!gameObject.activeInHierarchy){
			yield break;
		}
		
		played = true;
	}
}
