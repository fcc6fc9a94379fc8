using System;
using UnityEngine;

/// <summary>
/// Cycles a label through list, saves the choice under prefKey, and sends it as a string array to
/// function on forwardTo.
/// </summary>
public class telvabex_selectFromList : MonoBehaviour
{
    public string[] list = null;

    public UILabel label;

    public string prefKey;

    public GameObject forwardTo;

    public string function;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        // An empty list leaves the label and pref untouched.
        if (this.list.Length > 0)
        {
            bool flag = false;
            string @string = PlayerPrefsWrapper.GetString(this.prefKey, string.Empty);
            string[] array = this.list;
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                if (text == @string)
                {
                    flag = true;
                    break;
                }
            }
            // A saved value found in the list is restored. Otherwise the first entry is shown and
            // saved.
            if (flag)
            {
                this.label.text = @string;
                if (this.forwardTo && this.function != string.Empty)
                {
                    // "all", in any case, forwards every entry except the last, so "all" must be
                    // the last entry. E.g. {"a","b","all"} sends {"a","b"}.
                    if (this.label.text.ToLower() == "all")
                    {
                        string[] array2 = new string[this.list.Length - 1];
                        for (int j = 0; j < array2.Length; j++)
                        {
                            array2[j] = this.list[j];
                        }
                        this.forwardTo.SendMessage(this.function, array2);
                    }
                    else
                    {
                        string[] array3 = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, array3);
                    }
                }
            }
            else
            {
                this.label.text = this.list[0];
                PlayerPrefsWrapper.SetString(this.prefKey, this.list[0]);
                if (this.forwardTo && this.function != string.Empty)
                {
                    if (this.label.text.ToLower() == "all")
                    {
                        string[] array4 = new string[this.list.Length - 1];
                        for (int k = 0; k < array4.Length; k++)
                        {
                            array4[k] = this.list[k];
                        }
                        this.forwardTo.SendMessage(this.function, array4);
                    }
                    else
                    {
                        string[] array5 = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, array5);
                    }
                }
            }
        }
    }

    private void OnClick()
    {
        for (int i = 0; i < this.list.Length; i++)
        {
            // If the label shows text that is not in the list, a click does nothing.
            if (this.list[i] == this.label.text)
            {
                // After the last entry it wraps back to the first.
                int num = i + 1;
                if (num >= this.list.Length)
                {
                    num = 0;
                }
                this.label.text = this.list[num];
                PlayerPrefsWrapper.SetString(this.prefKey, this.list[num]);
                if (this.forwardTo && this.function != string.Empty)
                {
                    if (this.label.text.ToLower() == "all")
                    {
                        string[] array = new string[this.list.Length - 1];
                        for (int j = 0; j < array.Length; j++)
                        {
                            array[j] = this.list[j];
                        }
                        this.forwardTo.SendMessage(this.function, array);
                    }
                    else
                    {
                        string[] array2 = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, array2);
                    }
                }
                break;
            }
        }
    }
}
