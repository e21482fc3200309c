/*
 * Keeps the explosion's circle collider and point effector active for DisableEffectorAfterSeconds
 * after Start, then turns them and this script off, so the push lasts only briefly.
 */
using UnityEngine;

public class ExplositionEffectController : MonoBehaviour {

    float _startTime;

    public float DisableEffectorAfterSeconds = 0.2f;

    // Use this for initialization
    void Start () {
        this._startTime = UnityEngine.Time.time;
	}
	
	// Update is called once per frame
	void Update () {


        if (UnityEngine.Time.time > this._startTime + this.DisableEffectorAfterSeconds)
        {
            base.GetComponent<CircleCollider2D>().enabled = false;
            base.GetComponent<PointEffector2D>().enabled = false;
            base.enabled = false;
        }

    }
}
