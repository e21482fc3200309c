/*
 * StartAnim tweens the main camera's field of view from its current value to toPerspective over
 * duration seconds, with an InOutSine ease.
 */
using UnityEngine;
using DG.Tweening;

public class FieldOfViewAnimation : MonoBehaviour {

    public float duration;
    public float toPerspective = 10.0f; 


    // Use this for initialization
    void Start ()
    {
	
	}
    public void StartAnim()
    {
        Tweener tweener = DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, toPerspective, duration);
        tweener.SetEase(Ease.InOutSine);

    }
	
}
