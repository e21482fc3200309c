/*
 * Changes scenes for levels and menus and records progress and analytics on the way. LoadLevel
 * cuts any sub-level suffix after "-". For root levels it saves the last level and its unlock
 * state and sends a progression start event. It may also send the player through an ability menu
 * scene first, parking the real target in PlaySettings until LoadNextLevelAfterAbilityMenu reads
 * it back. Every load goes through InternalLoadScene, which fires OnSceneClosing, lays the loading
 * prefab over the active scene's Canvas, then loads synchronously or asynchronously depending on a
 * saved setting. Level order comes from the trailing number of a scene name.
 */
using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LevelManager
{
    /// <summary>
    /// Raised by InternalLoadScene before every load attempt, including an async request that is
    /// then skipped because another load is still running.
    /// </summary>
    public static event Action OnSceneClosing;

    /// <summary>
    /// Root level names that must show an ability menu scene first; LoadLevel reads it only for
    /// names without a sub-level part, and only when ignoreAbilityMenu is false.
    /// </summary>
    private static Dictionary<string, string> _abilityMenus = new Dictionary<string, string>() {
        { "Level3", "JumpingAbilityMenu" },
        { "Level4", "ThrowingAbilityMenu" },
        { "Level11", "PouTreeAbilityMenu" },
    };

    /// <summary>
    /// Holds the pending async load, so an async request made before it finishes is ignored.
    /// </summary>
    private static AsyncOperation _loadingOperation = null;

    /// <summary>
    /// Cuts at the first "-": "Level4-2" becomes "Level4", and names without "-" come back
    /// unchanged.
    /// </summary>
    private static string GetLevelNameWithoutSubLevelName(string sceneName)
    {
        if (IsSubLevel(sceneName))
        {
            var index = sceneName.IndexOf("-");
            sceneName = sceneName.Substring(0, index);
        }

        return sceneName;
    }

    private static bool IsSubLevel(string sceneName)
    {
        return sceneName.IndexOf("-") != -1;
    }

    /// <summary>
    /// With ignoreSubLevelName, "Level4-2" is reduced to "Level4" and handled as a root level;
    /// otherwise a sub-level loads directly, with no save, unlock, analytics or ability menu step.
    /// </summary>
    public static void LoadLevel(string sceneName, bool ignoreSubLevelName = false, bool ignoreAbilityMenu = false)
    {
        var rootSceneName = GetLevelNameWithoutSubLevelName(sceneName);
        if (IsSubLevel(sceneName) && ignoreSubLevelName)
        {
            sceneName = rootSceneName;
        }

        if (!IsSubLevel(sceneName))
        {
            // Store last level name
            PlaySettings.SetString("LastLevel", sceneName);
            PlaySettings.SetLevelUnlocked(sceneName);

            AppAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "World1", sceneName);


            // Load Ability menu before if needed
            if (!ignoreAbilityMenu && _abilityMenus.ContainsKey(sceneName))
            {
                // Example: loading "Level3" stores "Level3" under the temporary key and loads
                // "JumpingAbilityMenu" instead; the menu later resumes through
                // LoadNextLevelAfterAbilityMenu.
                var abilityMenu = _abilityMenus[sceneName];
                PlaySettings.SetString("Tmp.NextSceneAfterAbilityMenu", sceneName);
                sceneName = abilityMenu;
            }
        }

        InternalLoadScene(sceneName);
    }

    private static void InternalLoadScene(string sceneName)
    {
        bool useAsyncLevelLoading = PlaySettings.GetBool("Settings.UseAsyncLevelLoading");

        if (OnSceneClosing != null)
        {
            OnSceneClosing();
        }

        if (useAsyncLevelLoading)
        {

            // While a load is still in progress this call does nothing more, so repeated requests
            // cannot start overlapping async loads.
            if (_loadingOperation == null || _loadingOperation.isDone == true)
            {
                _loadingOperation = null;

                try
                {

                    // Show loading immediately before loading scene !
                    ShowLoading();

                    _loadingOperation = SceneManager.LoadSceneAsync(sceneName);

                    // Allow to activate scene immediately, otherwise we have to call _loadingOperation.allowSceneActivation = true
                    _loadingOperation.allowSceneActivation = true;
                }
                catch
                {
                    // Clearing the field before rethrowing keeps a failed call from blocking later
                    // async loads.
                    _loadingOperation = null;

                    throw;
                }

            }
        }
        else
        {
            _loadingOperation = null;

            ShowLoading();

            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// Returns without change when the active scene is not loaded; otherwise every root object
    /// named exactly "Canvas" gets its own instance of the game manager's loading prefab.
    /// </summary>
    private static void ShowLoading()
    {
        // We assume we have at least one Canvas
        var activeScene = SceneManager.GetActiveScene();
        if (!activeScene.isLoaded)
        {
            return;
        }

        // Get all root GameObject of active scene
        var rootGameObjects = activeScene.GetRootGameObjects();

        foreach (var gameObject in rootGameObjects)
        {
            // Get all Canvas
            if (gameObject.name == "Canvas")
            {
                var canvases = gameObject.GetComponents<Canvas>();
                if (canvases != null)
                {
                    var gameManager = GameManager.FindGameManagerObject();
                    var instLoadingGO = GameObject.Instantiate(gameManager.loadingPrefab);
                    instLoadingGO.transform.SetParent(gameObject.transform, false);
                    // As last sibling it draws above the canvas's other children, and zero offsets
                    // put its edges on its anchors.
                    instLoadingGO.transform.SetAsLastSibling();

                    {
                        var loadingRectTransform = instLoadingGO.GetComponent<RectTransform>();
                        loadingRectTransform.offsetMin = new Vector2(0, 0);
                        loadingRectTransform.offsetMax = new Vector2(0, 0);
                    }
                }
            }
        }
    }

    public static void LoadMenu(string sceneName)
    {
        AppAnalytics.NewDesignEvent("Menu:" + sceneName + ":Open");
        InternalLoadScene(sceneName);
    }

    public static void UnlockNextLevel()
    {
        var currentLevelName = SceneManager.GetActiveScene().name;
        var nextLevel = GetNextLevel(currentLevelName);

        // Unlock next level
        PlaySettings.SetLevelUnlocked(nextLevel);
    }

    public static void SetLevelStars(int nbStars)
    {
        // Get current level name
        var currentLevelName = SceneManager.GetActiveScene().name;

        // Update stars for current level
        PlaySettings.SetLevelStars(currentLevelName, nbStars);
    }


    /// <summary>
    /// Example: "Level12-3" is cut to "Level12" and gives 12; int.Parse throws when the name has no
    /// trailing digits, as with a menu scene name.
    /// </summary>
    public static int ExtractLevelNumber(string sceneName)
    {
        // Extract number: "Level1" to 1
        var numbers = Regex.Match(GetLevelNameWithoutSubLevelName(sceneName), @"\d+$").Value;

        int levelNumber = int.Parse(numbers);
        return levelNumber;
    }

    /// <summary>
    /// Example: "Level11-2" gives 11, so the result is "Level12"; the name is built without
    /// checking that such a scene exists.
    /// </summary>
    private static string GetNextLevel(string sceneName)
    {
        var currentLevelNumber = ExtractLevelNumber(sceneName);

        var nextLevelName = "Level" + (currentLevelNumber + 1);

        return nextLevelName;
    }

    public static void LoadNextLevel()
    {
        var currentLevelName = SceneManager.GetActiveScene().name;
        var nextLevelName = GetNextLevel(currentLevelName);
        LoadLevel(nextLevelName, false, false);
        
    }

    /// <summary>
    /// Passing ignoreSubLevelName restarts from the root level scene, which again goes through any
    /// ability menu mapped to it.
    /// </summary>
    public static void RestartLevel()
    {
        var currentLevelName = SceneManager.GetActiveScene().name;
        LoadLevel(currentLevelName, true, false);
    }

    /// <summary>
    /// Example: with 3 sheep missing, a score of -3 is reported against the root level name.
    /// </summary>
    public static void LevelFailed(int nbSheepMissingToWin)
    {
        // Get current scene and remove subLevelName
        var currentSceneName = SceneManager.GetActiveScene().name;
        currentSceneName = GetLevelNameWithoutSubLevelName(currentSceneName);

        // Score = - NbSheepMissingToWin
        AppAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "World1", currentSceneName, -nbSheepMissingToWin);
    }

    /// <summary>
    /// The key is read, then deleted so it cannot be reused, and ignoreAbilityMenu is true so the
    /// stored level loads itself instead of sending the player to the menu again.
    /// </summary>
    public static void LoadNextLevelAfterAbilityMenu()
    {
        var key = "Tmp.NextSceneAfterAbilityMenu";
        var nextLevelName = PlaySettings.GetString(key);
        PlaySettings.DeleteKey(key);
        LoadLevel(nextLevelName, false, true);
    }
 
}
