/*
 * Cycles a label through the minute values in times and stores the current choice in seconds under
 * "gameTime".
 */
using UnityEngine;

public class telvabex_changeTimeButton : MonoBehaviour
{
    public int[] times;

    public UILabel timeLabel;

    private void Start()
    {
    }

    private void OnEnable()
    {
        if (this.times.Length > 0)
        {
            bool found = false;
            // With no stored value, 300 seconds (5 minutes) is saved as the default. A stored
            // value whose minute count is not in times is replaced by times[0].
            int seconds = PlayerPrefsWrapper.GetInt("gameTime", -1);
            if (seconds == -1)
            {
                seconds = 300;
                PlayerPrefsWrapper.SetInt("gameTime", 300);
            }
            // Integer division: 330 seconds gives 5 minutes, so stored values are matched by whole
            // minutes.
            int minutes = seconds / 60;
            for (int i = 0; i < this.times.Length; i++)
            {
                if (this.times[i] == minutes)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                this.timeLabel.text = (seconds / 60).ToString();
            }
            else
            {
                this.timeLabel.text = this.times[0].ToString();
                PlayerPrefsWrapper.SetInt("gameTime", this.times[0] * 60);
            }
        }
    }

    private void OnClick()
    {
        for (int i = 0; i < this.times.Length; i++)
        {
            // The label text is matched against times. After the last entry the choice wraps to
            // times[0], and a label that matches no entry leaves everything unchanged.
            if (this.times[i].ToString() == this.timeLabel.text)
            {
                int next = i + 1;
                if (next >= this.times.Length)
                {
                    next = 0;
                }
                this.timeLabel.text = this.times[next].ToString();
                PlayerPrefsWrapper.SetInt("gameTime", this.times[next] * 60);
                break;
            }
        }
    }
}
