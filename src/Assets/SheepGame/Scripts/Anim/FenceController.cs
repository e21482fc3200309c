/*
 * Counts sheep crossing the fence. When a collider whose SheepAI state is not yet "fallinghappy"
 * enters the trigger, the game manager switches it to that state and the returned object gets a
 * push up and to the right. About 0.6 s later a fade-out text with the current count appears on
 * the target canvas.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

public class FenceController : MonoBehaviour {
    public GameObject TextFadeoutPrefab;
    public GameObject TextFadeoutTargetCanvas;
    public int actualSheepCount = 1;

    GameManager _GM;

    void Awake() {
        _GM = GameManager.FindGameManagerObject();
    }

    void OnTriggerEnter2D(Collider2D other) {
        GameObject sheep = other.gameObject;
        var curState = sheep.GetComponent<SheepAI>().GetState();

        if (curState != "fallinghappy") {
            var sheepTurnedIn = _GM.ChangeSheepState("fallinghappy", sheep, false);
            var force = new Vector3 {x = 162, y = 302.5f, z = 0};
            var sheepRigidbody = sheepTurnedIn.GetComponent<Rigidbody2D>();
            sheepRigidbody.AddForce(force);
            // The count is passed before the increment, so each text keeps its own number even if
            // another sheep arrives during the delay; the first shows the starting
            // actualSheepCount.
            StartCoroutine(ShowSheepCount(this.actualSheepCount));
            this.actualSheepCount++;
        }
    }

    IEnumerator ShowSheepCount(int actualSheepCount) {
        yield return new WaitForSeconds(0.6f);
        var obj = Instantiate(TextFadeoutPrefab);
        obj.transform.SetParent(this.TextFadeoutTargetCanvas.transform);
        TextMeshProUGUI countText = obj.GetComponentInChildren<TextMeshProUGUI>();
        countText.SetText(actualSheepCount.ToString());
    }
}
