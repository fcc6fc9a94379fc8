using UnityEngine;

/// <summary>
/// Drives the car's door animation by firing "openDoor" and "closeDoor" triggers on an Animator
/// found among its children.
/// </summary>
public class CarAnimations : MonoBehaviour
{
	Animator animator;
	
	bool shouldStartOnAwake = true;		//send true to doors to do anything on start
		// Use this for initialization
    void Start()
    {
        Debug.LogError("====================================== not used ???????????????????????????");
        if (PhotonNetwork.connected)
            return;     // we do open and closing of doors on instantiate
        
        // The Animator is looked up lazily in every entry point, so any of them can be called
        // first.
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
	
        if (shouldStartOnAwake)
        {
            StartAnimation();
        }
            
    }
    
    /// <summary>
    /// PUN calls this on a network-instantiated car, so networked cars start with the doors closing
    /// instead of opening.
    /// </summary>
    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        if (animator == null)
            animator = GetComponentInChildren<Animator>();
		
		// Unity's bool check is false when no child Animator exists or it was destroyed, so the
		// trigger is then skipped.
		if(animator)
				animator.SetTrigger("closeDoor");
    }
	
		/// <summary>
		/// Starts the animation.
		/// </summary>
	public void StartAnimation ()
	{
        Debug.LogError("====================================== not used ???????????????????????????");
		if (animator == null) 
		{
			animator = gameObject.GetComponentInChildren<Animator>();
		}
		
		if(animator)
		{   
			animator.SetTrigger("openDoor");
		}
	}
	
	/// <summary>
	/// Ends the animation.
	/// </summary>
	public void EndAnimation ()
	{
		if (animator == null) 
		{
			animator = gameObject.GetComponentInChildren<Animator>();
		}
		
		if (animator)
		{
			animator.SetTrigger("closeDoor");
		}
	}
    
}
