// Stand-in for the GameAnalytics SDK: a service that is not here, so nothing is sent; each event is logged as one line.
using UnityEngine;

namespace GameAnalyticsSDK.Setup {
    public class Settings {
        public bool SubmitErrors = true;
        public bool SubmitFpsAverage = true;
        public bool SubmitFpsCritical = true;
    }
}

namespace GameAnalyticsSDK {
    /// <summary>
    /// Only Start and Fail are declared here, whereas the SDK's GAProgressionStatus also has
    /// Undefined and Complete.
    /// </summary>
    public enum GAProgressionStatus { Start = 1, Fail = 3 }

    public class GameAnalytics : MonoBehaviour {
        public static Setup.Settings SettingsGA { get; private set; } = new Setup.Settings();

        public static void NewDesignEvent(string eventName) {
            Debug.Log("GameAnalytics: design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue) {
            Debug.Log("GameAnalytics: design " + eventName + " = " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02) {
            Debug.Log("GameAnalytics: progression " + progressionStatus + " " + progression01 + ":" + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score) {
            Debug.Log("GameAnalytics: progression " + progressionStatus + " " + progression01 + ":" + progression02 + " score " + score);
        }
    }
}
