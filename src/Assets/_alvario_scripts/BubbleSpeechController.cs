/*
 * Plays the entries of Texts one at a time through a TextTyper, moving forward with each
 * NextMessage call. If a call comes while text is still typing, it finishes that text; otherwise
 * it starts the next entry. Entries starting with "||" are timed pauses, or a jump back to the
 * first entry, and entries starting with "#" go through SL.Translate. While a pause runs,
 * _IsInPause blocks NextMessage until PauseFor clears it and moves on by itself. The Character's
 * Animator "Talking" flag and the NextIndicator object show when the speaker talks and when more
 * input is awaited.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CaldeRio3.Fungus;
using UnityEngine.EventSystems;

public class BubbleSpeechController : MonoBehaviour
{
    public GameObject Character;
    public string TalkingClipName;
    public string WaitingClipName;

    public float ShowNextIndicatorDelayAfterTextEnd = 0f;
    // Show this game object to show it has more text to be done.
    public GameObject NextIndicator;
    public TextTyper TextTyper;
    public string[] Texts;
    public EventTrigger.TriggerEvent[] customCallback;

    /// <summary>
    /// Index into Texts of the next entry to show; it also selects the customCallback fired with
    /// that entry.
    /// </summary>
    int _msgIdx;

    bool _IsInPause;

    void Start()
    {
        this.TextTyper.SetMessage(String.Empty);

        // When typing ends, the next indicator appears after its delay (but not during a pause)
        // and the talking animation stops.
        this.TextTyper.MessageEnded += () =>
        {
            if (!this._IsInPause)
            {
                StartCoroutine(ShowNextIndicator());
            }
            if (Character)
            {
                Character.GetComponent<Animator>().SetBool("Talking", false);
            }
        };

        this._IsInPause = false;
        this._msgIdx = 0;
        if (Character)
        {
            Character.GetComponent<Animator>().SetBool("Talking", true);
        }

        NextMessage();
    }

    void CopyColor(GameObject src, GameObject dest)
    {
        dest.GetComponent<Image>().color = src.GetComponent<Image>().color;
    }

    public void NextMessage()
    {

        if (this._IsInPause)
        {
            return;
        }

        if (this.TextTyper.IsMessageEnded())
        {
            // Once every entry has been shown, further calls do nothing.
            if (this._msgIdx >= Texts.Length)
            {
                return;
            }
            // Se está digitando uma msg e muda de mensagem, os callbacks as vezes não eram chamados.
            StopAllCoroutines();
            NextIndicator.SetActive(false);

            // Se iniciar a mensagem por || o numero seguinte vai ser o tempo da pausa.
            if( Texts[this._msgIdx] != null && Texts[this._msgIdx].StartsWith("||") )
            {
                this._IsInPause = true;
                float thePause;
                string theText = Texts[this._msgIdx].Substring(2);
                // Volta pro inicio do loop.
                if (theText == "loop")
                {
                    this._msgIdx = 0;
                    this._IsInPause = false;
                    // The restart calls NextMessage again after 0.1 seconds, with no input needed.
                    base.Invoke("NextMessage", 0.1f);
                    return;
                }

                if (Single.TryParse(theText, out thePause))
                {
                    StartCoroutine(PauseFor(thePause));
                }
                else
                {
                    StartCoroutine(PauseFor(1));
                }

                // A pause entry uses up an index but shows no text, and PauseFor calls NextMessage
                // itself when the time is up.
                this._msgIdx++;
                return;
            }

            if (Character)
            {
                Character.GetComponent<Animator>().SetBool("Talking", true);
            }
            string txt = Texts[this._msgIdx];

            // The "#" prefix is removed and the rest is passed to SL.Translate as the key.
            if (txt.StartsWith("#"))
            {
                txt = SL.Translate(txt.Substring(1));
            }
            TextTyper.SetMessage(txt);

            // customCallback may be shorter than Texts, so only entries whose index has a callback
            // fire one, with this object as the selected object.
            if (this._msgIdx < customCallback.Length)
            {
                BaseEventData data = 
                new BaseEventData(EventSystem.current);
                data.selectedObject = this.gameObject;
                customCallback[this._msgIdx].Invoke(data);
            }

            this._msgIdx++;
        }
        else
        {
            this.TextTyper.ForceMessageToEnd();
        }

    }

    IEnumerator PauseFor(float sec)
    {
        yield return new WaitForSeconds(sec);
        this._IsInPause = false;
        NextMessage();
    }

    IEnumerator ShowNextIndicator()
    {
        yield return new WaitForSeconds(this.ShowNextIndicatorDelayAfterTextEnd);
        NextIndicator.SetActive(true);
    }
}
