/*
 * Runs an intro camera animation on the parent object. Awake caches the parent's camera, its flare
 * layer, its Animation and this object's Animator, then publishes the static Instance. Play starts
 * the clip and returns its length so a caller can time the end. The fade hooks switch the flare
 * off and on, and Close hands control back to the main camera.
 */
using UnityEngine;

public class IntroductionCamera : MonoBehaviour {

    private Camera cam;
    private Behaviour flare;



    private Animation camAnim;
    private Animator alphaAnim;
    public static IntroductionCamera Instance;

    // Use this for initialization
    void Awake()
    {
        Debug.Log("IntroductionCamera -> Awake");
        cam = transform.parent.camera;
        flare = (Behaviour)cam.GetComponent("FlareLayer");
        camAnim = transform.parent.animation;
        alphaAnim = GetComponent<Animator>();
        Instance = this;
    }


    public void FadeInStart()
    {
        flare.enabled = false;
    }

    public void FadeOutStart()
    {
        flare.enabled = true;
    }

    public float Play()
    {
        Debug.Log("IntroductionCamera -> Play");
        camAnim.Play();
        alphaAnim.enabled = true;
        // This is the length, in seconds, of the parent's default clip.
        return camAnim.clip.length;
    }

    public void Close()
    {
        Debug.Log("IntroductionCamera -> Close");
        flare.enabled = true;
        camAnim.Stop();
        // The LookAtTheTarget under the main camera is aimed at the player car, and its local
        // rotation is reset before CameraControl is enabled again.
        LookAtTheTarget lookAtTarget = utiles.findChildByName<LookAtTheTarget>(PlayMakerProxy.Instance.MainCamera.transform, "MainCamera", false);
        
        if (lookAtTarget)
        {
            if (GameSession.Instance.playerCar != null){
                lookAtTarget.target = GameSession.Instance.playerCar.transform;
            }
            else{
                Debug.LogError("player car is null");
            }
            lookAtTarget.transform.localRotation = Quaternion.identity;
            lookAtTarget.enabled = true;
        }
		
		utiles.SetCompnentEnable<CameraControl> (PlayMakerProxy.Instance.MainCamera, true);
        // With DontRequireReceiver, the message causes no error if nothing on the main camera
        // handles SwitchToDefaultCam.
        PlayMakerProxy.Instance.MainCamera.SendMessage("SwitchToDefaultCam", SendMessageOptions.DontRequireReceiver);
    }

    public void Disable()
    {
        Debug.Log ("IntroductionCamera -> Disable");
        gameObject.SetActive(false);
    }

}
