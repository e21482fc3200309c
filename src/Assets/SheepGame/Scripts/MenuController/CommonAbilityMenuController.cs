/*
 * Applies ElixirNameToApply to the sheep carried as the selected object of a UI event, through the
 * game manager without its checks. Further calls are then ignored for StandByTimeWhenMakeAction
 * seconds. Two further methods ask the level manager to advance past the ability menu or restart
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommonAbilityMenuController : MonoBehaviour {
    public string ElixirNameToApply;
    public float StandByTimeWhenMakeAction = 1f;

    bool _enable = true;

    void Start() {
        EnableAgain();
    }

    public void MakeSheepAction(BaseEventData evt) {
        if (!_enable) {
            return;
        }

        var sheep = evt.selectedObject;
        var GM = GameManager.FindGameManagerObject();
        GM.GiveElixirToSheepNoCheck(sheep, this.ElixirNameToApply);

        this._enable = false;
        this.Invoke("EnableAgain", this.StandByTimeWhenMakeAction);
    }

    public void EnableAgain() {
        this._enable = true;
    }

    public void GoToNextLevel() {
        LevelManager.LoadNextLevelAfterAbilityMenu();
    }

    public void RestartAbilityMenuAnimation() {
        LevelManager.RestartLevel();
    }
}
