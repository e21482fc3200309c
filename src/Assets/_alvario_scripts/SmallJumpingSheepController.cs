using UnityEngine;

public class SmallJumpingSheepController : MonoBehaviour {
    public bool DoesNotChangeToWaiting;

    // QUando o GO morre o grupo (pai) vai ser destruido. Sendo assim, temos de trocar.
    public void ChangeStateToWaitingSheep()
    {
        if (DoesNotChangeToWaiting)
            return; 
        // Needs a parent with FlippableCharacter. The parent, not this child, is the object handed
        // to ChangeSheepState.
        GameObject mama = gameObject.transform.parent.gameObject;
        Vector3 pos = mama.transform.position;

        int direction = -mama.GetComponent<FlippableCharacter>().direction;
        // Offset (-1.175013 * d, 0.78) in the parent's frame, d being the negated parent
        // direction, rotated into world space.
        Vector3 moveVectorX = mama.transform.rotation * new Vector3(-1.175013f * direction, 0.78f, 0f);

        GameManager.FindGameManagerObject().ChangeSheepState("falling", mama, pos + moveVectorX, mama.transform.rotation, false);
    }
}
