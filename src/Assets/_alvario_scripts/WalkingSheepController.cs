/*
 * A walking sheep walks forever by default. Once WalkForever is cleared, it switches to waiting
 * after TimeBeforeWait seconds, counted from Start or the last SetTimeBeforeWait.
 */
using UnityEngine;

public class WalkingSheepController : MonoBehaviour {

    private float _startedWalkingAt;
    public bool WalkForever = true;
    public float TimeBeforeWait = 2;

    void Start () {
        this._startedWalkingAt = UnityEngine.Time.time;
	}

    public void SetTimeBeforeWait(float waitfor)
    {
        this.TimeBeforeWait = waitfor;
        this._startedWalkingAt = UnityEngine.Time.time;
    }

    void FixedUpdate()
    {
        if (!WalkForever && UnityEngine.Time.time >= _startedWalkingAt + TimeBeforeWait)
        {
            GameManager gm = GameManager.FindGameManagerObject();
            GameObject newSheep = gm.ChangeSheepState("waiting", this.gameObject, false);
            WaitingSheepController wsc = newSheep.GetComponent<WaitingSheepController>();
            if (wsc != null)
            {
                // The new waiting sheep waits forever, so only an outside release such as
                // SheepCoordination starts it walking again.
                wsc.WaitForever = true;

            }
        }
    }
}
