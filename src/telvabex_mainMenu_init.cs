using System;
using UnityEngine;

public class telvabex_mainMenu_init : MonoBehaviour
{
    public bool enableSingleButton = true;

    public void Start()
    {
        // Millisecond gives only 0 to 999, so there are at most 1000 distinct seeds.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;
        string text = PlayerPrefsWrapper.GetString("playerName", string.Empty);
        if (text == string.Empty)
        {
            PlayerPrefsWrapper.SetString("playerName", "player");
        }
        string text2 = PlayerPrefsWrapper.GetString("serverName", string.Empty);
        if (text2 == string.Empty)
        {
            // The integer Range upper bound is exclusive, so default names run from "server_0" to
            // "server_99".
            PlayerPrefsWrapper.SetString("serverName", "server_" + UnityEngine.Random.Range(0, 100));
        }
        UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        GameObject[] array2 = array as GameObject[];
        for (int i = 0; i < array2.Length; i++)
        {
            GameObject gameObject = array2[i];
            if (gameObject.GetComponent<UILocalize2>())
            {
                // Makes every localized label refresh its text when the menu starts.
                gameObject.SendMessage("OnLocalize");
            }
        }
        string text3 = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        if (text3 == string.Empty)
        {
            PlayerPrefsWrapper.SetString("car_body_model", CreateCarAction.defaultCar);
        }
        string key = text3 + "_locked_status";
        // Marks the current car as not locked on every menu start.
        PlayerPrefsWrapper.SetString(key, "false");
        string value = "Joypad";
        string text4 = PlayerPrefsWrapper.GetString("ControlType");
        // A missing or Accelerometer control type is replaced with Joypad on every menu start.
        if (text4 == string.Empty || text4 == "Accelerometer")
        {
            PlayerPrefsWrapper.SetString("ControlType", value);
        }
        if (this.enableSingleButton)
        {
            // Throws if enableSingleButton is true and no object named "Button(single)" exists.
            GameObject.Find("Button(single)").GetComponent<UIRadioButton>().Activate();
        }
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }
}
