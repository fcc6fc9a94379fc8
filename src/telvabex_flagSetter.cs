/*
 * When an OnSelectItem message arrives, stores the fileName of the selected flag's flagInformation
 * under "driver_flag_texture".
 */
using UnityEngine;

public class telvabex_flagSetter : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnSelectItem(GameObject flag)
    {
        flagInformation flagInfo = flag.GetComponent<flagInformation>();
        if (flagInfo)
        {
            PlayerPrefsWrapper.SetString("driver_flag_texture", flagInfo.fileName);
            Debug.Log("you select flag " + flagInfo.fileName);
        }
    }
}
