using UnityEngine;

public class NumberPlateClass : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // The number label defaults to "DRIFT" and the code label to empty when nothing is stored.
        UILabel code = utiles.findChildByName<UILabel>(transform, "label(code)", false);
        UILabel number = utiles.findChildByName<UILabel>(transform, "label(number)", false);

        if (number != null)
            number.text = PlayerPrefsWrapper.GetString("car_numberplate", "DRIFT");

        if (code != null)
            code.text = PlayerPrefsWrapper.GetString("car_codeplate", string.Empty);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Ignored while a DirectorGarage instance exists. Otherwise it opens the number plate GUI.
    /// </summary>
    void OnClick()
    {
        if (DirectorGarage.instance != null)
        {
            //if this button in in Garage Scene so NO need to select numberPlate
            return;
        }

        if (CameraRotate.instance)
            CameraRotate.instance.ShowNumberPlateGUI();
    }
}
