/*
 * Manages a set of BFG guns and the GUI camera object shown while they fire. Awake publishes the
 * component as the static Instance. FireGuns shows that GUI and, when guns exist, starts a
 * coroutine that picks one gun at random, makes its trigger glow, and fires it after a delay.
 * FireGun fires a gun chosen by index.
 */
using UnityEngine;
using System.Collections;

public class BFGManager : MonoBehaviour {

	public static BFGManager	Instance;
	public GameObject			camObject;
	public float				ballShootAfter = 1;
	public BFG[]				guns;
	public float				AddTime = 10;
	
	private GameSession			session;
	void Awake(){
		Instance = this;
	}
	void Start () {
		session = GameSession.Instance;
	}
	
	/// <summary>
	/// The GUI is shown even when the gun array is null or empty, and in that case nothing fires.
	/// </summary>
	public void FireGuns(){
		ShowGUI();
		if(guns == null || guns.Length == 0)
			return;
		
		StartCoroutine(RandomFire());	
	}
	
	IEnumerator RandomFire(){
		yield return new WaitForSeconds(1f);
		// The int overload of Random.Range excludes its upper bound, so with 4 guns the index is 0
		// to 3.
		int index = Random.Range(0, guns.Length);
		guns[index].trigger.Glow();
		yield return new WaitForSeconds(ballShootAfter);
		guns[index].Fire();		
	}
	
	/// <summary>
	/// An id outside 0..Length-1 is ignored instead of throwing.
	/// </summary>
	public void FireGun(int id){
		if(guns== null)
		return;
		if(id >= 0 &&  id < guns.Length)
			guns[id].Fire();	
	}
	
	public void HideGUI(){
		// Unity's overloaded equality makes this true for a destroyed component.
		if(this == null) return;
		camObject.SetActive(false);
	}
	
	public void ShowGUI(){
		camObject.SetActive(true);		
	}
}




/// <summary>
/// Serializable group of camera shake components, so they can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class ObjShake{
	public WHCameraShake shakeYellow;
	public WHCameraShake shakeGreen;
	public WHCameraShake shakeRed;
	public WHCameraRandomShaker shakeRand;
}
