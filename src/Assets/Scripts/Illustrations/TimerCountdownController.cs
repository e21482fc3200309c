/*
 * Counts TimeLeft down by Time.deltaTime on each FixedUpdate once SetTimer gives it a positive
 * value, shows it as mm:ss, and on reaching zero or below shows EndTimerText if set and raises
 * TimerEnded.
 */
using System;
using TMPro;
using UnityEngine;

public class TimerCountdownController : MonoBehaviour {
    public TextMeshProUGUI Text;
    public string EndTimerText;

    public float TimeLeft { get; private set; }

    public event Action TimerEnded;

    private void FixedUpdate() {
        if (TimeLeft > 0) {
            TimeLeft -= Time.deltaTime;
            var t = TimeSpan.FromSeconds(TimeLeft);
            // TimeSpan.Minutes is 0 to 59, so 3700 seconds shows "01:40".
            var timerDisplayText = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            Text.SetText(timerDisplayText);

            if (TimeLeft <= 0) {
                if (EndTimerText != null) Text.SetText(EndTimerText);
                TimerEnded();
            }
        }
    }

    public void SetTimer(int nbSeconds) { TimeLeft = nbSeconds; }
}
