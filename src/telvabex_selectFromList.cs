/*
 * Cycles a label through list, saves the current entry under prefKey, and forwards the selection
 * as a string array to forwardTo's function by SendMessage. OnEnable restores the saved entry, or
 * falls back to list[0] and saves it, then forwards it at once. OnClick moves to the next entry
 * and wraps to the first after the last. An entry equal to "all", in any letter case, is forwarded
 * as every entry except the last one.
 */
using System;
using UnityEngine;

public class telvabex_selectFromList : MonoBehaviour
{
    /// <summary>
    /// OnEnable does nothing while this is empty. When "all" is the last entry, the array forwarded
    /// for it is exactly the other entries.
    /// </summary>
    public string[] list = null;

    public UILabel label;

    public string prefKey;

    public GameObject forwardTo;

    /// <summary>
    /// Name of the message sent to forwardTo. An empty name or a missing target skips forwarding,
    /// but the preference is still saved.
    /// </summary>
    public string function;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        if (this.list.Length > 0)
        {
            bool found = false;
            string saved = PlayerPrefsWrapper.GetString(this.prefKey, string.Empty);
            for (int i = 0; i < this.list.Length; i++)
            {
                if (this.list[i] == saved)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                this.label.text = saved;
                // Forwarding here gives the receiver the saved choice every time this object is
                // enabled, not only on a click.
                if (this.forwardTo && this.function != string.Empty)
                {
                    if (this.label.text.ToLower() == "all")
                    {
                        // Example: with list {"A","B","C","All"} and "All" shown, the array
                        // {"A","B","C"} is forwarded.
                        string[] allButLast = new string[this.list.Length - 1];
                        for (int j = 0; j < allButLast.Length; j++)
                        {
                            allButLast[j] = this.list[j];
                        }
                        this.forwardTo.SendMessage(this.function, allButLast);
                    }
                    else
                    {
                        string[] selected = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, selected);
                    }
                }
            }
            else
            {
                // When nothing is saved, or the saved value is not in list, list[0] is shown and
                // written back.
                this.label.text = this.list[0];
                PlayerPrefsWrapper.SetString(this.prefKey, this.list[0]);
                if (this.forwardTo && this.function != string.Empty)
                {
                    if (this.label.text.ToLower() == "all")
                    {
                        string[] allButLast = new string[this.list.Length - 1];
                        for (int k = 0; k < allButLast.Length; k++)
                        {
                            allButLast[k] = this.list[k];
                        }
                        this.forwardTo.SendMessage(this.function, allButLast);
                    }
                    else
                    {
                        string[] selected = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, selected);
                    }
                }
            }
        }
    }

    private void OnClick()
    {
        for (int i = 0; i < this.list.Length; i++)
        {
            // Matches by exact label text. If the label matches no entry, a click changes nothing.
            if (this.list[i] == this.label.text)
            {
                int next = i + 1;
                if (next >= this.list.Length)
                {
                    next = 0;
                }
                this.label.text = this.list[next];
                PlayerPrefsWrapper.SetString(this.prefKey, this.list[next]);
                if (this.forwardTo && this.function != string.Empty)
                {
                    if (this.label.text.ToLower() == "all")
                    {
                        string[] allButLast = new string[this.list.Length - 1];
                        for (int j = 0; j < allButLast.Length; j++)
                        {
                            allButLast[j] = this.list[j];
                        }
                        this.forwardTo.SendMessage(this.function, allButLast);
                    }
                    else
                    {
                        string[] selected = new string[]
                        {
                            this.label.text
                        };
                        this.forwardTo.SendMessage(this.function, selected);
                    }
                }
                break;
            }
        }
    }
}
