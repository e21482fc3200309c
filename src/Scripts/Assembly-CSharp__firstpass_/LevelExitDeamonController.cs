/*
 * On each enable, tweens the Desintegration value of the _2dxFX_DesintegrationFX on this object
 * and on InsideDoor down to 0. Both tweens start together and run for MovingTime seconds, so the
 * two effects change in step.
 */
using DG.Tweening;

using UnityEngine;

public class LevelExitDeamonController : MonoBehaviour
{
    public GameObject InsideDoor;
    public float MovingTime = 5;

        // Use this for initialization
    void OnEnable ()
    {
        var desintFx = GetComponent<_2dxFX_DesintegrationFX>();

        DOTween.To(
            () => desintFx.Desintegration,
            (p) => { desintFx.Desintegration = p;},
            0,
            MovingTime);
        
        var desintFxDoor = InsideDoor.GetComponent<_2dxFX_DesintegrationFX>();

        DOTween.To(
            () => desintFxDoor.Desintegration,
            (p) => { desintFxDoor.Desintegration = p; },
            0,
            MovingTime);
    
    }
	

	
}
