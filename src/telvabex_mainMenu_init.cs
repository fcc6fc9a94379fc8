/*
 * Prepares the main menu when the scene starts. It seeds Unity's random generator and writes
 * default player name, server name, car model and control type into preferences. It also sends
 * OnLocalize to every object with UILocalize2 and, when enableSingleButton is set, activates the
 * single-player radio button.
 */
using System;
using UnityEngine;

public class telvabex_mainMenu_init : MonoBehaviour
{
    public bool enableSingleButton = true;

    public void Start()
    {
        // Seeded with the current millisecond, a value from 0 to 999, so the random server suffix
        // varies between launches.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;
        string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
        if (playerName == string.Empty)
        {
            PlayerPrefsWrapper.SetString("playerName", "player");
        }
        string serverName = PlayerPrefsWrapper.GetString("serverName", string.Empty);
        if (serverName == string.Empty)
        {
            // Random.Range with int bounds excludes the upper one, so names run from server_0 to
            // server_99.
            PlayerPrefsWrapper.SetString("serverName", "server_" + UnityEngine.Random.Range(0, 100));
        }
        GameObject[] gameObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for (int i = 0; i < gameObjects.Length; i++)
        {
            if (gameObjects[i].GetComponent<UILocalize2>())
            {
                gameObjects[i].SendMessage("OnLocalize");
            }
        }
        string carName = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
        if (carName == string.Empty)
        {
            PlayerPrefsWrapper.SetString("car_body_model", CreateCarAction.defaultCar);
        }
        // Marks the car name read above as unlocked by writing "false" to its locked-status key.
        string key = carName + "_locked_status";
        PlayerPrefsWrapper.SetString(key, "false");
        string controlType = PlayerPrefsWrapper.GetString("ControlType");
        // An Accelerometer value is replaced as well as an empty one, so Joypad is used unless
        // some other value was stored.
        if (controlType == string.Empty || controlType == "Accelerometer")
        {
            PlayerPrefsWrapper.SetString("ControlType", "Joypad");
        }
        if (this.enableSingleButton)
        {
            // Requires an object named "Button(single)" that carries a UIRadioButton.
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
