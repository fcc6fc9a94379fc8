using UnityEngine;

public class telvabex_flagSetter : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnSelectItem(GameObject flag)
    {
        flagInformation component = flag.GetComponent<flagInformation>();
        if (component)
        {
            // Saves the flag's fileName, not its object name, as the driver flag.
            PlayerPrefsWrapper.SetString("driver_flag_texture", component.fileName);
            Debug.Log("you select flag " + component.fileName);
        }
    }
}
