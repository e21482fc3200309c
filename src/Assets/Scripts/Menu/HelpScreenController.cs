/*
 * A MonoBehaviour with only an explicit empty public constructor and no behaviour.
 */
using UnityEngine;

public class HelpScreenController : MonoBehaviour {
    public HelpScreenController() { }
}
