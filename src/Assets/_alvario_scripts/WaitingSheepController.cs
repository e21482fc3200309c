/*
 * Keeps a sheep waiting until TimeBeforeWalk seconds after Start or the last SetTimeBeforeWalk,
 * then switches it to walking; with WaitForever set it never switches by itself.
 */
using UnityEngine;

public class WaitingSheepController : MonoBehaviour {

    private float _startedWaitingAt;
    public bool WaitForever;
    public float TimeBeforeWalk = 2;

    void Start () {
        _startedWaitingAt = UnityEngine.Time.time;
    }

    public void SetTimeBeforeWalk(float waitfor)
    {
        this.TimeBeforeWalk = waitfor;
        // Resets the start time so the new delay counts from now.
        this._startedWaitingAt = UnityEngine.Time.time;
    }

    void FixedUpdate () {	
        if (WaitForever == false && UnityEngine.Time.time >= _startedWaitingAt + TimeBeforeWalk)
        {
            GameManager gm = GameManager.FindGameManagerObject();
            gm.ChangeSheepState("walking", this.gameObject, false);
        }
    }
}
