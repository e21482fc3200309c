/*
 * StopBadGuy acts only on its first call: it sets the bad guy to the "Acknowledging" state through
 * the game manager and shows the speech bubble half a second later.
 */
using UnityEngine;

public class Level13Controller : MonoBehaviour {
    public GameObject BadGuy;
    public GameObject StandingBadGuyPrefab;
    public GameObject BubbleSpeech;

    bool _stopped;

    public void StopBadGuy() {
        if (_stopped) {
            return;
        }

        this._stopped = true;
        var GM = GameManager.FindGameManagerObject();
        GM.ChangeBadGuyState("Acknowledging", this.BadGuy);
        this.Invoke("ShowBubbleSpeech", 0.5f);
    }

    void ShowBubbleSpeech() {
        this.BubbleSpeech.SetActive(true);
    }
}
