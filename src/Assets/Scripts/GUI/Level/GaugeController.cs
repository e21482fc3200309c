/*
 * Drives a semicircular gauge of sheep counts. Callers set the public values and then call
 * UpdateUI. Each value is turned into a 0–1 fraction between MinValue and MaxValue, then into an
 * angle of up to 180 degrees used to rotate the needle, the required-count section and the end
 * section. The required-count label is repositioned on the same arc. Two DOTween animations can be
 * replayed on the current-value text and the end section.
 */
using UnityEngine;

using TMPro;

public class GaugeController : MonoBehaviour 
{
    public GameObject       Arrow;
    public GameObject       IntermediaireSection;
    public GameObject       IntermediaireEndSection;
    public TextMeshProUGUI  MaxValueText;
    public TextMeshProUGUI  IntermediaireValueText;
    public TextMeshProUGUI  CurrentValueText;

    public int MaxValue;
    public int MinValue;
    public int IntermediaireValue;
    public int IntermediaireEndValue;
    public int CurrentValue;

    public void UpdateUI()
    {
        UpdateOnlyMaxValueUI();
        UpdateOnlyCurrentValueUI();
        UpdateOnlyIntermediaireValueUI();
        UpdateOnlyIntermediaireEndValueUI();
    }

    private void UpdateOnlyMaxValueUI()
    {
        MaxValueText.SetText(MaxValue.ToString());
    }

    private void UpdateOnlyIntermediaireValueUI()
    {
        IntermediaireValueText.SetText(IntermediaireValue.ToString());
        // InverseLerp clamps to 0–1. With min 0, max 10 and value 5 it gives 0.5, an angle of -90,
        // and a section rotation of +90 degrees.
        float pIntermediaire = Mathf.InverseLerp(MinValue, MaxValue, IntermediaireValue);
        float angleIntermediaire = Mathf.LerpAngle(0, -180, pIntermediaire);
        IntermediaireSection.transform.rotation = Quaternion.Euler(0, 0, -angleIntermediaire );

        // The label sits on a circle around the needle pivot, with a radius equal to the pivot's
        // distance to the max label. It starts on the left and is rotated by the same angle as the
        // section.
        float len = (MaxValueText.transform.position - Arrow.transform.position).magnitude;
        Vector3 newPos = Quaternion.AngleAxis(angleIntermediaire, -Vector3.forward ) * ( Vector3.left * len );
        IntermediaireValueText.transform.position = Arrow.transform.position + newPos;
    }

    private void UpdateOnlyIntermediaireEndValueUI()
    {
        float p = Mathf.InverseLerp(MinValue, MaxValue, IntermediaireEndValue);
        float angleIntermediaireEnd = Mathf.LerpAngle(0, 180, p);
        IntermediaireEndSection.transform.rotation = Quaternion.Euler(0, 0, -angleIntermediaireEnd);
    }

    private void UpdateOnlyCurrentValueUI()
    {
        CurrentValueText.SetText(CurrentValue.ToString());
        
        float p = Mathf.InverseLerp(MinValue, MaxValue, CurrentValue);
        float angle = Mathf.LerpAngle(0, 180, p );
        // Minimum value points the needle at +90 degrees and maximum at -90, sweeping through 0 at
        // the midpoint.
        Arrow.transform.rotation = Quaternion.Euler( 0, 0, 90 - angle );
    }

    public void DoCurrentValueAnimation()
    {
        CurrentValueText.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);
    }

    public void DoIntermediaireEndValueAnimation()
    {
        IntermediaireEndSection.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(true);        
    }
}
