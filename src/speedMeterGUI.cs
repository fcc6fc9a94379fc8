using UnityEngine;

/// <summary>
/// The speedometer on the car's dashboard: shows speedValue (km/h) and rpmValue (hundreds) on its
/// labels and turns the needle from minAngle at 0 to maxAngle at maxSpeed.
/// </summary>
public class speedMeterGUI : MonoBehaviour
{
    public int speedValue;
    public int rpmValue;
    public UILabel speedLabel;
    public UILabel rpmLabel;
    public Transform needle;
    public float maxSpeed = 240f;
    public float minAngle = 120f;
    public float maxAngle = -120f;

    int shownSpeed = -1, shownRpm = -1;

    void Update()
    {
        if (speedValue != shownSpeed)
        {
            shownSpeed = speedValue;
            if (speedLabel != null)
                speedLabel.text = speedValue.ToString();
            if (needle != null)
                needle.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(minAngle, maxAngle, speedValue / maxSpeed));
        }
        if (rpmValue != shownRpm)
        {
            shownRpm = rpmValue;
            if (rpmLabel != null)
                rpmLabel.text = rpmValue.ToString();
        }
    }
}
