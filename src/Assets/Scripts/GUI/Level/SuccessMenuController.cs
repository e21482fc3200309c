/*
 * Shows the victory screen for a LevelState assigned right after instantiation. Start writes the
 * required-count text. StartSucccessAnimation then counts up from the required count to the saved
 * count, one coroutine step at a time, lighting stars and updating the extra-saved text.
 * FinishSucccessAnimation jumps to the final values, records stars, unlocks the next level and
 * fires the OnAnimationFinished triggers. After half a second it shows either the no-sacrifice
 * text or the sacrificed count. Button presses go to subscribed restart, main-menu and next
 * handlers.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SuccessMenuController : MonoBehaviour 
{
    /// <summary>
    /// Must be set before Start runs. EndLevelWithVictory assigns it immediately after Instantiate,
    /// before Unity calls Start.
    /// </summary>
    public LevelState LevelState;

    public event Action RestartCallBack;
    public event Action MainMenuCallBack;
    public event Action NextCallBack;

    public float SecondsBetweenSavedIncrementAnim = 0.05f;

    public TextMeshProUGUI SavedCountText;
    public TextMeshProUGUI ExtraSavedCountText;
    public TextMeshProUGUI NoSacrifiedText;
    public TextMeshProUGUI SacrifiedCountText;

    public Image YellowStar1;
    public Image YellowStar2;
    public Image YellowStar3;
    public Image BackgroundImage;

    public GameObject FinishAnimationButton;
    public EventTrigger.TriggerEvent[] OnAnimationFinished;
    
    int _currentProgress;
    bool _animationFinished;

    // show
    void Start() 
    {
        string saved;
        if (LevelState.NbSheepToSave <= 1)
        {
            saved = SL.Translate("menu.success.saved");
        }
        else
        {
            saved = SL.Translate("menu.success.saved.plural");
        }
        SavedCountText.SetText(string.Format(saved, LevelState.NbSheepToSave));
        // The counting animation starts from the required count, so only the extra saved sheep are
        // counted up.
        _currentProgress = LevelState.NbSheepToSave;
        _animationFinished = false;
    }

    public void StartSucccessAnimation(float delay)
    {
        // Once finished, further calls do nothing, so the count cannot restart.
        if (!_animationFinished)
        {
            FinishAnimationButton.SetActive(true);
            StartCoroutine(UpdateProgress(delay));
        }
    }

    public void FinishSucccessAnimation()
    {
        // Guards against finishing twice, for example from the skip button and the last coroutine
        // step.
        if (_animationFinished) return;

        print("FinishSucccessAnimation");
        _animationFinished = true;
        // Jumps straight to the final count, so skipping shows the same result as the full
        // animation.
        _currentProgress = LevelState.NbSavedSheep;
        int stars = AdjustStarsShow(LevelState.NbSavedSheep);
        LevelManager.SetLevelStars(stars);
        LevelManager.UnlockNextLevel();

        RefreshExtraSavedCountText(LevelState.NbSavedSheep);
        FinishAnimationButton.SetActive(false);

        foreach (EventTrigger.TriggerEvent triggerEvent in OnAnimationFinished)
        {
            BaseEventData eventData = new BaseEventData(EventSystem.current);
            triggerEvent.Invoke(eventData);
        }

        StartCoroutine(EnableRemainingInfo(0.5f ));
    }

    void RefreshExtraSavedCountText(int nbSaved)
    {
        // Extra can be zero. The singular text is used for 0 and 1.
        int extra = nbSaved - LevelState.NbSheepToSave;
        ExtraSavedCountText.gameObject.SetActive(true);
        ExtraSavedCountText.transform.DOPlay();
        string extrasaved;
        if (extra > 1)
        {
            extrasaved = SL.Translate("menu.success.extrasaved.plural");
        }
        else
        {
            extrasaved = SL.Translate("menu.success.extrasaved");
        }

        ExtraSavedCountText.SetText(string.Format(extrasaved,extra));
    }

    int AdjustStarsShow( int nbSaved )
    {
        // Stars are spread over the sheep above the requirement. With 10 savable and 4 required
        // there are 2 per star, so the thresholds are 6, 8 and 10.
        float nbSheepPerStars = (LevelState.NbSheepSavable - LevelState.NbSheepToSave)/3f;
        int stars = 0;
        AudioObject starsSound = null;

        if (nbSaved >=  nbSheepPerStars + LevelState.NbSheepToSave)
        {
            // A sound plays only when a star newly appears. If several appear in one call, one
            // sound is reused and its pitch rises to the last new star's pitch (0.5, 0.75 or 1).
            if( ! YellowStar1.gameObject.activeSelf )
            {
                starsSound = AudioController.Play("UI.Star");
                starsSound.pitch = 0.5f;
                YellowStar1.gameObject.SetActive(true);
            }
            stars++;
        }

        if (nbSaved >= (nbSheepPerStars * 2) + LevelState.NbSheepToSave)
        {
            if( ! YellowStar2.gameObject.activeSelf )
            {
                if( starsSound == null )
                {
                    starsSound = AudioController.Play("UI.Star");
                    starsSound.pitch = 0.75f;
                }
                else
                {
                    starsSound.pitch = 1f;
                }
                YellowStar2.gameObject.SetActive(true);
            }
            stars++;
        }
        if (nbSaved >= LevelState.NbSheepSavable )
        {
            if( ! YellowStar3.gameObject.activeSelf )
            {
                if( starsSound == null )
                {
                    starsSound = AudioController.Play("UI.Star");
                    starsSound.pitch = 1f;
                }
                YellowStar3.gameObject.SetActive(true);
            }
            stars++;
        }
        return stars;
    }

    IEnumerator UpdateProgress(float delay)
    {
        yield return new WaitForSeconds(delay);
        // With 4 required and 6 saved, steps show 4 and then 5, and the next step reaches 6 and
        // finishes.
        if (_currentProgress >= LevelState.NbSavedSheep)
        {
            FinishSucccessAnimation();
        }
        else
        {
            AdjustStarsShow(_currentProgress);
            RefreshExtraSavedCountText(_currentProgress);

            // The new coroutine stops at its wait before running any check, so the increment below
            // takes effect before it compares.
            StartCoroutine(UpdateProgress(SecondsBetweenSavedIncrementAnim));
            _currentProgress++;
            AudioController.Play("UI.Counter");
        }
    }

    IEnumerator EnableRemainingInfo(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        int deadSheep = LevelState.NbSheepKilled;

        // Exactly one of the two texts is shown, depending on whether any sheep died.
        NoSacrifiedText.gameObject.SetActive( deadSheep == 0 );
        if( deadSheep == 0 )
        {
            NoSacrifiedText.transform.DOPlay();
        }
        SacrifiedCountText.gameObject.SetActive( deadSheep > 0 );
        if (deadSheep > 0)
        {
            SacrifiedCountText.transform.DOPlay();
            string deadSheepText;
            if (deadSheep > 1)
            {
                deadSheepText = SL.Translate("menu.success.sacrified.plural");
            }
            else
            {
                deadSheepText = SL.Translate("menu.success.sacrified");
            }
            SacrifiedCountText.text = string.Format(deadSheepText, deadSheep);
        }
    }

    bool HasBonus(LevelState ls)
    {
        return ls.GoldenSheepFound || !string.IsNullOrEmpty(ls.SpecialSheepFound);
    }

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

    
    public void CallNextCallBack()
    {
        if( NextCallBack != null )
        {
            // The next-level button uses its own sound instead of the generic button push.
            AudioController.Play("UI.GoForwardSuccess");
            NextCallBack();
        }
    }

}
