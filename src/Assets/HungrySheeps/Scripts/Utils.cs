using TouchScript.Gestures;
using UnityEngine;

public static class Utils {
    // The TapGesture of the object that needs this number of taps
    public static TapGesture GetTapGestureByNumberOfTouch(GameObject gameObject, int numberOfTouch) {
        foreach (var tapGesture in gameObject.GetComponents<TapGesture>()) {
            if (tapGesture.NumberOfTapsRequired == numberOfTouch) {
                return tapGesture;
            }
        }
        return null;
    }
}
