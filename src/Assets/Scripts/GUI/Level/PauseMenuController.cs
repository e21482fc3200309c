/*
 * Relays the pause menu's resume, kill-all, restart and quit buttons to subscribed handlers, doing
 * nothing when none is attached. It also switches which of the kill-all and restart buttons is
 * visible.
 */
using System;
using UnityEngine;

public class PauseMenuController : MonoBehaviour
{
    public event Action UnPauseCallBack;
    public event Action KillAllCallBack;
    public event Action RestartCallBack;
    public event Action QuitCallBack;
    public GameObject KillAllButton;
    public GameObject RestartButton;

    public void CallUnPauseCallBack()
    {
        if (UnPauseCallBack != null)
        {
            UnPauseCallBack();
        }
    }

    public void CallKillAllCallBack()
    {
        if (KillAllCallBack != null)
        {
            KillAllCallBack();
        }
    }

    public void CallRestartCallBack()
    {
        if (RestartCallBack!=null)
        {
            RestartCallBack();
        }
    }

    public void CallQuitCallBack()
    {
        if (QuitCallBack != null)
        {
            QuitCallBack();
        }
    }

    /// <summary>
    /// The two buttons are mutually exclusive: enabling kill-all hides restart, and the reverse.
    /// </summary>
    public void EnableKillAll(bool enable)
    {
        KillAllButton.SetActive(enable);
        RestartButton.SetActive(!enable);
    }
}
