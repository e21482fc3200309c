/*
 * Tracks sheep counts during a level and decides when the level ends. Sheep are counted in through
 * NewSheepInLevel and counted out through SheepExited (saved) or SheepKilled. On the first Update
 * the starting count is fixed, either from the running count or from an override, and the GUI
 * gauge is initialised. Each time the remaining count drops to zero, the level state is written to
 * temporary play settings. GameEnded subscribers may then stop the default ending; otherwise the
 * GUI shows victory or failure depending on whether enough sheep were saved.
 */
using UnityEngine;

/// <summary>
/// Returning false stops the default victory/failure screen. With several subscribers, C# multicast
/// invocation keeps only the last handler's return value.
/// </summary>
public delegate bool GameEndedDelegate(LevelState levelState);

public class GameRulesController : MonoBehaviour 
{
	public InGameGUIController _inGameGUIController;
	public bool IgnoreSheepKilled = false;
    public event GameEndedDelegate GameEnded;
    /// <summary>
    /// -1 means no override, so the start count comes from the sheep registered before the first
    /// Update.
    /// </summary>
    private int _nbSheepAtStartOverride = -1;

	private int _nbSheepSaved;
	private int _nbSheepRemaining;
	private int _nbSheepAtStart;
	private bool _gameStarted;
    private LevelProperties _levelProperties;

	public static GameRulesController FindGameRulesControllerObject() 
	{
		GameObject gameRulesControllerObject = GameObject.Find("InGameGUI");
		if (gameRulesControllerObject == null) {
			return null;
		}
		return gameRulesControllerObject.GetComponent<GameRulesController>();
	}

	void Awake() {
        GameObject lpGo = GameObject.Find("LevelProperties");
        _levelProperties = lpGo.GetComponent<LevelProperties>();

		_gameStarted = false;
		_nbSheepAtStart = -1;
        _nbSheepAtStartOverride = -1;
		_nbSheepRemaining = 0;
		_nbSheepSaved = 0;
		IgnoreSheepKilled = false;
	}
    public void OverrideNbSheepAtStart(int nbSheep)
    {
        _nbSheepAtStartOverride = nbSheep;
    }
    public void OverrideNbSheepSaved(int nbSheep)
    {
        _nbSheepSaved = nbSheep;
    }

    void Update() 
	{
		// Runs once, on the first frame. Sheep registered after this no longer change the start
		// count, but they do update the gauge through NewSheepInLevel.
		if (!_gameStarted) {			
			_gameStarted = true;
            if( _nbSheepAtStartOverride == -1 )
            {
			    _nbSheepAtStart = _nbSheepRemaining;
            }
            else
            {
                _nbSheepAtStart = _nbSheepAtStartOverride;
            }
            
			_inGameGUIController.InitSheepCount(GetLevelState());
		}
	}

	/// <summary>
	/// The required count is capped by the sheep actually present. For example, a level asking for
	/// 10 with only 6 sheep at start requires 6.
	/// </summary>
	int GetNbSheepToSave() 
	{
		int nbSheepToSave = _levelProperties.nbSheepToSave;
		int nbSheepAtStart = _nbSheepAtStart;
		return Mathf.Min(nbSheepToSave, nbSheepAtStart);
	}

	void CheckEndOfGame() 
	{
		// The level ends only when no sheep remain on the field, whether they were saved or
		// killed.
		if (_nbSheepRemaining == 0) {
            LevelState levelState = GetLevelState();
            
            // saving to temporary settings
            PlaySettings.SetInt("Tmp.LevelState.NbSavedSheep", levelState.NbSavedSheep );
            PlaySettings.SetInt("Tmp.LevelState.NbSheepAtStart", levelState.NbSheepAtStart );
            PlaySettings.SetInt("Tmp.LevelState.NbSheepToSave", levelState.NbSheepToSave );
            PlaySettings.SetInt("Tmp.LevelState.NbSheepSavable", levelState.NbSheepSavable );
            PlaySettings.SetInt("Tmp.LevelState.NbSheepKilled", levelState.NbSheepKilled );
 
			// Defaults to ending the level when nobody handles GameEnded.
			bool doEnd = true;
            if (GameEnded!=null)
            {
                doEnd = GameEnded(levelState);
            }
            if (doEnd)
            {
				// The comparison is >=, so saving more than required still counts as victory.
				if (IsAllSheepSaved()) 
                {
					_inGameGUIController.EndLevelWithVictory(levelState);
				} 
                else 
                {
					_inGameGUIController.EndLevelWithFailure(levelState);
				}
			}
		}
	}

	public bool IsAllSheepSaved() 
	{
		int nbSheepToSave = GetNbSheepToSave();
		return _nbSheepSaved >= nbSheepToSave ;
	}

	public LevelState GetLevelState()
	{
		LevelState ls = new LevelState();
		ls.NbSheepAtStart = _nbSheepAtStart;
		ls.NbSheepToSave = GetNbSheepToSave();
		ls.NbSavedSheep = _nbSheepSaved;
		ls.NbSheepSavable = _levelProperties.nbSheepSavable;
        // Killed is derived, not counted: start 10, remaining 3, saved 5 gives 10 - (3 + 5) = 2
        // killed.
        ls.NbSheepKilled = _nbSheepAtStart - ( _nbSheepRemaining + _nbSheepSaved );
        ls.GoldenSheepFound = false;
        ls.SpecialSheepFound = null;
        return ls;
	}

	public void SheepKilled() 
	{
		// While this is set, a killed sheep changes neither the counts nor the gauge, so it still
		// counts as remaining.
		if ( IgnoreSheepKilled )
        {
            return;
        }
        _nbSheepRemaining--;
		_inGameGUIController.UpdateSheepCount(GetLevelState(), false, true, false );
		CheckEndOfGame();
	}

	public void SheepExited() 
	{
		_nbSheepRemaining--;
		_nbSheepSaved++;
		_inGameGUIController.UpdateSheepCount(GetLevelState(), false, false, true );
		CheckEndOfGame();
	}

	public void NewSheepInLevel() 
	{
		_nbSheepRemaining++;
		// Before the first Update the gauge is not refreshed, because InitSheepCount will set it
		// from the final start count.
		if( _gameStarted )
        {
   			_inGameGUIController.UpdateSheepCount(GetLevelState(), true, false, false);
        }
	}
}
