/*
 * Runs the in-level HUD. It sets up elixir toggles, the timer and the help button from the scene's
 * LevelProperties. Pause, help and victory/failure screens are driven by saving and then zeroing
 * or restoring Time.timeScale and fixedDeltaTime. Victory, failure and pause menus are
 * instantiated under placeholders and their callbacks are wired to Restart, Exit, Resume,
 * KillAllSheeps and GoToNextLevel. Count updates from the rules controller are passed on to the
 * gauge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameGUIController : MonoBehaviour 
{
    public Toggle togglePause;
    public Toggle toggleFastforward;
    public Toggle toggleHelp;
    public Toggle toggleStoneElixir;
    public Toggle toggleBubbleElixir;
    public Toggle toggleBigCandyElixir;
    public Toggle toggleExplosionElixir;
    public Toggle toggleThrowElixir;
    public Toggle toggleHealthUpElixir;
    public Toggle toggleElectricityElixir;
    public Toggle toggleJumpElixir;
    public Toggle toggleAirFlowTopElixir;
    public Toggle toggleAirFlowHorizontalElixir;
    public Toggle togglePouElixir;
    public Toggle togglePunchElixir;

    public GameObject ElixirMenu;
	public GameObject pauseMenuPrefab;
    public GameObject pauseMenuPlaceholder;
    public GameObject failedMenuPrefab;
    public GameObject failedMenuPlaceholder;
	public GameObject successMenuPrefab;
	public GameObject successMenuPlaceholder;
    public GameObject helpMenu;
 
	public GameObject FastForwardIndicator;
	
	public GameObject TargetIndicator;

	public GameObject HUD;
    public GameObject timerHUD;
    public GaugeController gaugeController;

    public AudioClip ElixirSelection;

	AudioSource _audioSource;

	/// <summary>
	/// Values that RestartAction restores. PauseAction overwrites them with the current values just
	/// before zeroing time.
	/// </summary>
	float _savedTimeScale;
	float _savedFixedDeltaTime;

    LevelProperties _levelProperties;

    /// <summary>
    /// Set once an outcome is reported, so Restart and Exit do not report a second failure.
    /// </summary>
    bool _levelSucceded;
    bool _levelFailedFired;

    /// <summary>
    /// Starts true and is recomputed in Start. ShakeElixirs does nothing when the level offers no
    /// elixir.
    /// </summary>
    bool _elixirForThisLevel;
  
    public static InGameGUIController FindInGameGUIControllerObject() 
	{
		GameObject inGameGUIControllerObject = GameObject.Find("InGameGUI");
		if (inGameGUIControllerObject == null) {
			return null;
		}
		return inGameGUIControllerObject.GetComponent<InGameGUIController>();
	}

	void Awake() {
        _levelSucceded = false;
        _levelFailedFired = false;
        ElixirMenu.SetActive(true);
        _elixirForThisLevel = true;
    }

	void Start() 
	{
		// Un-Pause, if a menu scene has been loaded before the game scene
		_savedTimeScale = Time.timeScale;
		_savedFixedDeltaTime = Time.fixedDeltaTime;
        // security
        if ( _savedTimeScale == 0f || _savedFixedDeltaTime == 0f )
        {
            _savedTimeScale  = 1f;
            _savedFixedDeltaTime = 0.02f;
            RestartAction();
        }

		GameObject lpGo = GameObject.Find("LevelProperties");
		_levelProperties = lpGo.GetComponent<LevelProperties>();

		SetupElixirCount(_levelProperties);
		SetupTimer(_levelProperties);
        // The help button only appears when the level supplies a help prefab.
        toggleHelp.gameObject.SetActive(_levelProperties.helpPrefab != null );

		_audioSource = GetComponent<AudioSource>();
	}

	void SetupHelp(LevelProperties lp)
	{
        GameObject helpGo;
        // A single child means the help content has not been created yet. Later openings leave the
        // first instance in place instead of creating another.
        if ( helpMenu.transform.childCount == 1 )
        {
            helpGo = Instantiate(lp.helpPrefab);
            helpGo.transform.SetParent(helpMenu.transform, false);
            RectTransform rt = helpGo.GetComponent<RectTransform>();
            rt.localPosition = new Vector2(0, 0);
        }
        else
        {
        	helpGo = helpMenu.transform.GetChild(1).gameObject;
        }
	}

	void SetupTimer(LevelProperties levelProperties)
	{
        // A limit of zero or less hides the timer HUD.
        if ( levelProperties.timeLimitInSeconds > 0 )
        {
	        TimerCountdownController timerCountdownController = timerHUD.GetComponent<TimerCountdownController>();
	        timerCountdownController.SetTimer(levelProperties.timeLimitInSeconds);
	        timerHUD.SetActive(true);
        }
        else
        {
	        timerHUD.SetActive(false);
        }
	}

	void SetupElixirCount(LevelProperties _levelProperties)
	{
		KeyValuePair<Toggle, int>[] togglesAndValues = 
		{
			new KeyValuePair<Toggle, int>(toggleStoneElixir, _levelProperties.nbStoneElixir ),
			new KeyValuePair<Toggle, int>(toggleBubbleElixir, _levelProperties.nbBubbleElixir ),
			new KeyValuePair<Toggle, int>(toggleBigCandyElixir, _levelProperties.nbBigCandyElixir ),
			new KeyValuePair<Toggle, int>(toggleExplosionElixir, _levelProperties.nbExplosionElixir ),
			new KeyValuePair<Toggle, int>(toggleThrowElixir, _levelProperties.nbThrowElixir ),
			new KeyValuePair<Toggle, int>(toggleHealthUpElixir, _levelProperties.nbHealthUpElixir ),
			new KeyValuePair<Toggle, int>(toggleElectricityElixir, _levelProperties.nbElectricityElixir ),
			new KeyValuePair<Toggle, int>(toggleJumpElixir, _levelProperties.nbJumpElixir ),
			new KeyValuePair<Toggle, int>(toggleAirFlowTopElixir, _levelProperties.nbAirFlowTopElixir ),
			new KeyValuePair<Toggle, int>(toggleAirFlowHorizontalElixir, _levelProperties.nbAirFlowHorizontalElixir ),
            new KeyValuePair<Toggle, int>(togglePouElixir, _levelProperties.nbPouElixir ),
			new KeyValuePair<Toggle, int>(togglePunchElixir, _levelProperties.nbPunchElixir )
		};

        // Cleared first and set again as soon as any elixir has a positive quantity.
        _elixirForThisLevel = false;
        foreach (KeyValuePair<Toggle, int> toggleAndValue in togglesAndValues)
		{
			int value = toggleAndValue.Value;
			Toggle toggle = toggleAndValue.Key;
			// A count of zero or less hides that elixir's toggle.
			if (value > 0) {
				toggle.GetComponent<ElixirToggleController>().SetQuantity(value);
				toggle.gameObject.SetActive(true);
                _elixirForThisLevel = true;
			} else {
				toggle.gameObject.SetActive(false);
			}
		}
	}

    public void EndLevelWithFailure(LevelState ls)
    {
        // Restores time and switches fast-forward off before the menu appears.
        RestartAction();
        int nbSheepKilled = ls.NbSheepKilled;
        int nbSheepSaved = ls.NbSavedSheep;
        int nbSheepToSave = ls.NbSheepToSave;

        // Instantiate failed menu
        failedMenuPlaceholder.SetActive(true);
        GameObject failedMenu = Instantiate(this.failedMenuPrefab);
        failedMenu.transform.SetParent(failedMenuPlaceholder.transform, false);
        FailedMenuController failedMenuController = failedMenu.GetComponent<FailedMenuController>();

        failedMenuController.LostCountText.text = string.Format("x{0}", nbSheepKilled);
        failedMenuController.SavedCountText.text = string.Format("x{0}", nbSheepSaved);

        failedMenuController.MainMenuCallBack += Exit;
        failedMenuController.RestartCallBack += Restart;

        string advice;
        // The plural text is used only when more than one sheep is required.
        if (nbSheepToSave>1)
        {
            advice = SL.Translate("menu.failed.advice.plural");
        }
        else
        {
            advice = SL.Translate("menu.failed.advice");
        }
        failedMenuController.AdviceText.text = string.Format(advice, nbSheepToSave);

        // Reports the shortfall. For example, 5 required and 3 saved reports 2.
        LevelManager.LevelFailed(nbSheepToSave - nbSheepSaved);
        _levelFailedFired = true;
    }

	public void EndLevelWithVictory(LevelState ls) 
	{
        RestartAction();
		// Instantiate Success menu
		successMenuPlaceholder.SetActive(true);
		GameObject successMenu = Instantiate(this.successMenuPrefab);
		successMenu.transform.SetParent(successMenuPlaceholder.transform, false);
		SuccessMenuController successMenuController = successMenu.GetComponent<SuccessMenuController>();
        successMenuController.LevelState = ls;
        successMenuController.RestartCallBack += Restart;
        successMenuController.MainMenuCallBack += Exit;
        successMenuController.NextCallBack += GoToNextLevel;
        _levelSucceded = true;
    }

	public void TogglePauseChanged() 
	{
		bool isChecked = togglePause.isOn;
		// The menu is instantiated only the first time. Later pauses show the same instance, so
		// its callbacks are not subscribed twice.
		pauseMenuPlaceholder.SetActive(isChecked);
		if (isChecked && pauseMenuPlaceholder.transform.childCount==0) {
			GameObject pauseMenu = Instantiate(this.pauseMenuPrefab);
			pauseMenu.transform.SetParent(pauseMenuPlaceholder.transform, false);
			PauseMenuController pauseMenuController = pauseMenu.GetComponent<PauseMenuController>();
			pauseMenuController.UnPauseCallBack += Resume;
			pauseMenuController.KillAllCallBack += KillAllSheeps;
            pauseMenuController.RestartCallBack += Restart;
            pauseMenuController.QuitCallBack += Exit;
            GameObject lpGo = GameObject.Find("LevelProperties");
            LevelProperties levelProps = lpGo.GetComponent<LevelProperties>();
            // Either the kill-all button or the restart button is shown, never both.
            pauseMenuController.EnableKillAll(levelProps.canKillAllSheeps);
		}
		if (isChecked) {
			PauseAction();
		} else {
			RestartAction();
		}
	}

    public void CloseHelp()
    {
        // Clears the toggle rather than hiding the menu directly, so listeners on the toggle's
        // value change run as they would for a click.
        toggleHelp.isOn = false;
    }

	public void ToggleHelpChanged() 
	{
        bool isChecked = toggleHelp.isOn;
        helpMenu.SetActive(isChecked);
        if (isChecked)
        {
            // Help content is built before time is stopped.
            SetupHelp(_levelProperties);
            PauseAction();
        } else {
            RestartAction();
        }
    }

	public void ToggleFastForwardChanged() 
	{
		GameManager gameManager = GameManager.FindGameManagerObject();
		gameManager.SetRunningToEndSheep(toggleFastforward.isOn);
		FastForwardIndicator.SetActive(toggleFastforward.isOn);

		if (toggleFastforward.isOn) {
			AudioController.Play("FastForwardUp");
		} else {
			AudioController.Play("FastForwardDown");
		}
	}

	public void KillAllSheeps()
    {
       // Clears the pause toggle first so the menu closes and time resumes before the sheep
       // explode.
       Resume();
       GameManager gameManager = GameManager.FindGameManagerObject();
       gameManager.ExplodeAllSheeps();
   }

	void PauseAction() 
	{
		// Pause
		_savedTimeScale = Time.timeScale;
		// Time is saved before zeroing so it can be restored later. FixedDeltaTime is zeroed too,
		// which stops physics steps.
		_savedFixedDeltaTime = Time.fixedDeltaTime;

		Time.timeScale = 0;
		Time.fixedDeltaTime = 0f;
	}

	void RestartAction() 
	{
		// Switching the toggle off raises its value-change event, so fast-forward is cancelled the
		// same way a click would cancel it.
		if (toggleFastforward.isOn) {
			toggleFastforward.isOn = false;
		}
		// Restore timescale
		Time.timeScale = _savedTimeScale;
		Time.fixedDeltaTime = _savedFixedDeltaTime;
	}

    public void Resume()
	{
		togglePause.isOn = false;
	}

	public void Restart() 
	{
        RestartAction();
        // Leaving a level with no outcome yet is reported as a failure with a shortfall of 0.
        if( !_levelSucceded && !_levelFailedFired )
        {
            LevelManager.LevelFailed(0);
        }
        LevelManager.RestartLevel();
	}

	public void Exit() 
	{
        RestartAction();
        if( !_levelSucceded && !_levelFailedFired )
        {
            LevelManager.LevelFailed(0);
        }
        LevelManager.LoadMenu("MainMenu");
	}

	public void GoToNextLevel()
    {
		LevelManager.LoadNextLevel();
	}

	public void ShakeElixirs() 
    {
        if (_elixirForThisLevel)
        {
            DG.Tweening.DOTweenAnimation dotAnimation = ElixirMenu.GetComponent<DG.Tweening.DOTweenAnimation>();
            // Replays the elixir bar's shake animation from its start.
            dotAnimation.DORewindAndPlayNext();
            AudioController.Play("NoMoreElixir");
        }
    }

	public void SheepKilledAnimation()
    {
        gaugeController.DoIntermediaireEndValueAnimation();
	}

	public void SheepSavedAnimation()
    {
        gaugeController.DoCurrentValueAnimation();
    }

    public void UpdateSheepCount(	
		LevelState ls, 
		bool newSheep,
		bool sheepKilled,
		bool sheepExited 
		)
    {
        // A saved sheep moves the current value. A death lowers the end section to the most sheep
        // still reachable: start 10 with 2 killed gives 8. A new sheep raises the maximum.
        if( sheepExited )
        {
            gaugeController.CurrentValue = ls.NbSavedSheep;
            gaugeController.DoCurrentValueAnimation();
        }
        if( sheepKilled )
        {
            gaugeController.IntermediaireEndValue = ls.NbSheepAtStart - ls.NbSheepKilled;
            gaugeController.DoIntermediaireEndValueAnimation();
        }
        if( newSheep )
        {
            gaugeController.MaxValue = ls.NbSheepAtStart;
        }
        gaugeController.UpdateUI();
    }

	/// <summary>
	/// Called once by the rules controller after the start count is fixed. It sets every gauge
	/// value, including the required count, which later updates leave unchanged.
	/// </summary>
	public void InitSheepCount(LevelState ls)
    {
        // saved
        gaugeController.CurrentValue = ls.NbSavedSheep;
        gaugeController.DoCurrentValueAnimation();
        // to save
        gaugeController.IntermediaireValue = ls.NbSheepToSave;
        // dead
        gaugeController.IntermediaireEndValue = ls.NbSheepAtStart - ls.NbSheepKilled;
        gaugeController.MaxValue = ls.NbSheepAtStart;
        gaugeController.UpdateUI();
    }
}
