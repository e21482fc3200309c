/*
 * Shows the PuffToActivate image's object each time this component is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class YellowStarController : MonoBehaviour {
    public Image PuffToActivate;

    private void OnEnable() { PuffToActivate.gameObject.SetActive(true); }
}
