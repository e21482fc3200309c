/*
 * Holds the failed-level menu's text fields and passes its restart and main-menu button presses to
 * whatever handlers are subscribed. It plays the button sound only when a handler is attached;
 * with no subscriber a press does nothing.
 */
using System;
using UnityEngine;

using TMPro;

public class FailedMenuController : MonoBehaviour
{
    public event Action RestartCallBack;
    public event Action MainMenuCallBack;

    public TextMeshProUGUI LostCountText;
    public TextMeshProUGUI SavedCountText;
    public TextMeshProUGUI AdviceText;

    public void CallRestartCallBack()
    {
        if( RestartCallBack != null )
        {
            AudioController.Play("UI.ButtonPush");
            RestartCallBack();
        }
    }

    public void CallMainMenuCallBack()
    {
        if( MainMenuCallBack != null )
        {
            AudioController.Play("UI.ButtonPush");
            MainMenuCallBack();
        }
    }
}
