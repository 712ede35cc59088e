/*
 * Keeps a set of chat-option codes chosen through toggle objects in an option panel, and asks the
 * chat window to rebuild after each change. Each option object's name is parsed as a byte code,
 * and its first child is the checkmark. Opening the panel marks the codes found in the chat
 * manager's current option list. The new-message icon is switched on or off separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChatTab : UITabBase
{
    public GameObject OptionObj;
    /// <summary>
    /// Byte codes of the currently checked options. Awake creates it empty, and CheckObtion adds or
    /// removes codes.
    /// </summary>
    public List<byte> OptionList;
    public GameObject newIcon;
    private void Awake()
    {
        this.OptionList = new List<byte>();
    }
    /// <summary>
    /// The object's name must parse as a byte from 0 to 255, or byte.Parse throws before anything
    /// changes. For example, an object named "3" adds 3 and shows its checkmark, and a second click
    /// removes 3 and hides it.
    /// </summary>
    public void CheckObtion(GameObject obj)
    {
        byte item = byte.Parse(obj.name);
        if (this.OptionList.Contains(item))
        {
            obj.transform.GetChild(0).gameObject.SetActive(false);
            this.OptionList.Remove(item);
        }
        else
        {
            obj.transform.GetChild(0).gameObject.SetActive(true);
            this.OptionList.Add(item);
        }
        UIChat.instance.Rebuilding();
    }
    public void OpenOption()
    {
        if (this.OptionObj)
        {
            // OpenOption works as a toggle: a call while the panel is open closes it instead.
            if (!this.OptionObj.activeSelf)
            {
                this.OptionObj.SetActive(true);
                List<byte> currChatOptionList = MonoSingleton<ChatManager>.instance.currChatOptionList;
                for (int i = 0; i < this.OptionObj.transform.childCount; i++)
                {
                    // Every child of the panel must also be named with a byte code. The nested
                    // loop only turns checkmarks on for codes that appear in currChatOptionList.
                    byte b = byte.Parse(this.OptionObj.transform.GetChild(i).name);
                    for (int j = 0; j < currChatOptionList.Count; j++)
                    {
                        if (b == currChatOptionList[j])
                        {
                            this.OptionObj.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                this.CloseOption();
            }
        }
    }
    public void CloseOption()
    {
        if (this.OptionObj)
        {
            this.OptionObj.SetActive(false);
        }
    }
    public void OnNewIcon()
    {
        if (this.newIcon != null)
        {
            this.newIcon.gameObject.SetActive(true);
        }
    }
    public void OffNewIcon()
    {
        if (this.newIcon != null)
        {
            this.newIcon.gameObject.SetActive(false);
        }
    }
}
