/*
 * Counts hits on a cage from 2D collisions. Each accepted collision moves ToActivateOnHit to the
 * first contact point, activates it and blocks further hits for one second. It then runs
 * HitOnCage, which decrements NbHitToBreak and fires every OnCageHit event with this object
 * selected. HitOnCage plays an impact sound unless the count is exactly zero, and it fires the
 * OnCageBroke events whenever the count is zero or below.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CageController : MonoBehaviour {
    public EventTrigger.TriggerEvent[] OnCageBroke, OnCageHit;
    public GameObject ToActivateOnHit;

    public int NbHitToBreak = 3;

    bool _collisionEnabled = true;

    void HitOnCage() {
        NbHitToBreak--;

        foreach (var onCageHit in OnCageHit) {
            var evt = new BaseEventData(EventSystem.current) {selectedObject = this.gameObject};

            onCageHit.Invoke(evt);
        }

        if (NbHitToBreak != 0) {
            AudioController.Play("CageImpact");
        }

        // With the default 3, the third accepted hit reaches 0: no impact sound, and OnCageBroke
        // fires. Any later hit goes negative, plays the sound and fires OnCageBroke again.
        if (NbHitToBreak <= 0) {
            foreach (var eventTrigger in OnCageBroke) {
                var evt = new BaseEventData(EventSystem.current) {selectedObject = this.gameObject};
                eventTrigger.Invoke(evt);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (!_collisionEnabled) {
            return;
        }

        ContactPoint2D contact = coll.contacts[0];
        this.ToActivateOnHit.transform.position =
            new Vector3(contact.point.x, contact.point.y, this.ToActivateOnHit.transform.position.z);
        ToActivateOnHit.SetActive(true);
        DisableCollision();
        // The flag plus this delayed re-enable act as a one-second cooldown, so contacts within
        // that second are not counted as extra hits.
        this.Invoke("EnableCollision", 1f);

        HitOnCage();
    }

    void DisableCollision() {
        _collisionEnabled = false;
    }

    void EnableCollision() {
        _collisionEnabled = true;
    }
}
