/*
 * Subclasses EventOnOnTriggerEnter2D without adding anything of its own.
 */
using UnityEngine;

public class UnknownZoneController : EventOnOnTriggerEnter2D {

}
