/*
 * Countdown dialog shown between ads of a free-car playlist. AdManager.onVideoAdCompleted opens it
 * and calls StartTimer, which shows the car and starts a five-second countdown. Update lowers the
 * remaining time and progress bar every frame but refreshes the label and checks for the end only
 * once per second. At zero, FinishTimer asks AdManager for the next ad and destroys the dialog.
 * Close instead destroys it and gives the garage camera back.
 */
using UnityEngine;

public class AdsPlaylist : MonoBehaviour {

    public UILabel textLabel;
    public CarButton carButton;
    public progressBarGUI progressBar;
    bool startTimer = false;
    float elapsed = 0f;
    string carId;

    private float interval = 1;
    private float totalTime = 5;
    private float remainingTime = 5;

    void Start()
    {   
        
    }

    public void StartTimer(string cId)
    {
        carId = cId;
        this.gameObject.SetActive(true);

        this.startTimer = true;                      

        this.totalTime = 5;
        this.remainingTime = 5;

        this.textLabel.text = ((int)this.remainingTime).ToString();  
        // The bar runs from 100 down: 5/5*100 gives 100 at the start, and 2.5 s left gives 50.
        float remainingIn100 = this.remainingTime/this.totalTime*100;
        this.progressBar.progress = (int) remainingIn100;

        GameObject garage  = GameObject.Find("_Inst_GarageScene");
        
        if(garage != null)
        {
            GameObject carView = garage.findChildByName("carView");
            UIGridSelected camera =  carView.findChildByName<UIGridSelected>("camera");
            if(camera != null)
            {
                // The car button gets the garage camera grid before SetCar.
                carButton.grid = camera;
                carButton.SetCar(cId);
            }            
        }
    }

    public void FinishTimer()
    {
        startTimer = false;
        AdManager.ShowAdPlaylist(); 
        Destroy(this.gameObject);
    }

    public void Close()
    {
        Destroy(this.gameObject);
        // Closed early, the garage is as before the free-car list opened.
        CameraRotate.instance.DisableRotating = 0f;
        CameraRotate.instance.EnableGUI();
    }

    private void Update()
    {
        if(!startTimer)
            return;

        this.remainingTime -= Time.deltaTime;              
        this.progressBar.progress =(int) (this.remainingTime/this.totalTime*100);

        elapsed += Time.deltaTime;
        // The timer check runs only when at least a second has built up, after which the count
        // starts again from zero.
        if (elapsed >= interval)
        {           
            elapsed = 0f;          
        }
        else
        {
            return;
        }        

        this.UpdateTimer();
    }

    private void UpdateTimer()
    {
        if(this.remainingTime <= 0)
        {
            FinishTimer();
            return;
        }
        // The label rounds up: 3.98 s left shows 4.
        this.textLabel.text = ((int)Mathf.Ceil(this.remainingTime)).ToString();     
    }

    void OnDestroy()
    {
    }
}
