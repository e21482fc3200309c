/*
 * Wraps GameAnalytics and logs every design and progression event to the Unity console first. In
 * the editor or a development build, each method turns off the SDK's FPS and error submission and
 * returns before sending, so only non-debug builds submit events. The overloads mirror the SDK's:
 * design events with or without a value, and progression events with or without a score.
 * LevelManager calls the progression ones for level start and failure and the design one when a
 * menu opens.
 */
using GameAnalyticsSDK;
using UnityEngine;
public class AppAnalytics
{
    /// <summary>
    /// Turns off only FPS average, FPS critical and error submission; it is the caller's early
    /// return that keeps the event itself from being sent.
    /// </summary>
    static void DisableAnalytics()
    {
        GameAnalytics.SettingsGA.SubmitFpsAverage = false;
        GameAnalytics.SettingsGA.SubmitFpsCritical = false;
        GameAnalytics.SettingsGA.SubmitErrors = false;
    }

    public static void NewDesignEvent(string eventName)
    {
        Debug.Log(string.Format("######## NewDesignEvent - EventName: {0}", eventName));
        if (Debug.isDebugBuild)
        {
            DisableAnalytics();
            // Avoid any data collect in Debug Build
            return;
        }

        GameAnalytics.NewDesignEvent(eventName);
    }


    public static void NewDesignEvent(string eventName, float eventValue)
    {
        Debug.Log(string.Format("######## NewDesignEvent - EventName: {0} - Value: {1}", eventName, eventValue));
        if (Debug.isDebugBuild)
        {
            DisableAnalytics();
            // Avoid any data collect in Debug Build
            return;
        }
        
        GameAnalytics.NewDesignEvent(eventName, eventValue);
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus,
                                           string progression01,
                                           string progression02)
    {
        Debug.Log(string.Format("######## NewProgressionEvent - Status: {0} - {1}:{2}",
            progressionStatus, progression01, progression02));
        if (Debug.isDebugBuild)
        {
            DisableAnalytics();
            // Avoid any data collect in Debug Build
            return;
        }

        GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02);

    }

    // Event with score
    public static void NewProgressionEvent(GAProgressionStatus progressionStatus,
                                           string progression01,
                                           string progression02,
                                           int score)
    {
        Debug.Log(string.Format("######## NewProgressionEvent - Status: {0} - {1}:{2} ({3})",
            progressionStatus, progression01, progression02, score));
        if (Debug.isDebugBuild)
        {
            DisableAnalytics();
            // Avoid any data collect in Debug Build
            return;
        }

        GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, score);

    }

}
