/*
 * Runs the player's typed commands one at a time: Execute splits a line into words, Run picks a
 * handler from the verb and word count, and each handler drives the game through EngineHost and
 * TouchManager's host touches. Nearly every action ends in Frame, so the next command sees its
 * effect. Frame reads _sceneLoaded, which the static constructor's SceneLoaded handler sets during
 * a step. FindObject serves Click and Set, and Show prints the active scene's tree with each
 * object's state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using TouchScript;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The player's typed commands (DESIGN §6): each one acts on the running game and lets a few frames pass.
public static class Commands {
    /// <summary>
    /// Printed for an unknown verb, a wrong word count or a number that fails to parse.
    /// </summary>
    const string Usage = "commands: wait S | tap X Y | down X Y | move X Y | up X Y | pinch F | key K | mouse PX PY | scroll D"
        + " | click OBJECT METHOD [ARG] | set OBJECT VALUE | show";
    /// <summary>
    /// Set by the SceneLoaded handler during EngineHost.Step; Frame clears it before each step.
    /// </summary>
    static bool _sceneLoaded;

    static Commands() {
        EngineHost.SceneLoaded += name => _sceneLoaded = true;
    }

    // One frame; when it loaded a scene, also the new scene's first frame (the player acts on what is on screen).
    public static void Frame() {
        _sceneLoaded = false;
        EngineHost.Step();
        // At most five extra frames: a step that loads a scene earns one more, and the loop stops
        // at the first step that loads none.
        for (var i = 0; _sceneLoaded && i < 5; i++) {
            _sceneLoaded = false;
            EngineHost.Step();
        }
    }

    public static bool Execute(string line) {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so "tap
        // 1 2" gives three words.
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped, and reading goes on.
        if (words.Length == 0 || words[0].StartsWith("#")) {
            return true;
        }
        try {
            Run(words);
        }
        catch (FormatException) {
            Console.WriteLine(Usage);
        }
        // False tells the caller to stop once the game has asked to quit.
        return !EngineHost.QuitRequested;
    }

    static void Run(string[] words) {
        // The key joins verb and argument count, so "tap 1 2" becomes "tap/2" and "tap 1" falls to
        // the default.
        switch (words[0] + "/" + (words.Length - 1)) {
            case "wait/1": EngineHost.Run(Number(words[1])); break;
            case "tap/2": Tap(WorldToScreen(words[1], words[2])); break;
            case "down/2": Down(WorldToScreen(words[1], words[2])); break;
            case "move/2": Move(WorldToScreen(words[1], words[2])); break;
            case "up/2": Up(WorldToScreen(words[1], words[2])); break;
            case "pinch/1": Pinch(Number(words[1])); break;
            case "key/1": EngineHost.PressKey(words[1]); Frame(); break;
            // Unlike tap and the others, mouse takes screen pixels as given, and no frame passes
            // after it.
            case "mouse/2": EngineHost.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
            case "scroll/1": EngineHost.Scroll(Number(words[1])); Frame(); break;
            case "click/2": case "click/3": Click(words[1], words[2], words.Length > 3 ? words[3] : null); break;
            case "set/2": Set(words[1], words[2]); break;
            case "show/0": Show(); break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static float Number(string word) {
        // With the invariant culture "0.5" parses on any machine, while "0,5" throws
        // FormatException.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector2 WorldToScreen(string x, string y) {
        // Converts world coordinates to pixels through the camera tagged MainCamera; the depth is
        // dropped when the result becomes a Vector2.
        return Camera.main.WorldToScreenPoint(new Vector3(Number(x), Number(y), 0));
    }

    /// <summary>
    /// The touch stays down for two frames before it is released. Every single touch uses id 0, so
    /// down, move and up together act as one drag.
    /// </summary>
    static void Tap(Vector2 screen) {
        TouchManager.HostTouchDown(0, screen);
        Frame();
        Frame();
        TouchManager.HostTouchUp(0, screen);
        Frame();
    }

    static void Down(Vector2 screen) {
        TouchManager.HostTouchDown(0, screen);
        Frame();
    }

    static void Move(Vector2 screen) {
        TouchManager.HostTouchMove(0, screen);
        Frame();
    }

    static void Up(Vector2 screen) {
        TouchManager.HostTouchUp(0, screen);
        Frame();
    }

    static void Pinch(float factor) {
        // Two touches start 100 pixels either side of the screen centre and move apart or together
        // over five frames. For factor 2 the offsets are 120, 140, 160, 180 and 200 pixels, and
        // they end 400 apart; a factor below 1 pinches in.
        var centre = new Vector2(EngineHost.ScreenWidth / 2f, EngineHost.ScreenHeight / 2f);
        var spread = new Vector2(100, 0);
        TouchManager.HostTouchDown(0, centre - spread);
        TouchManager.HostTouchDown(1, centre + spread);
        Frame();
        for (var i = 1; i <= 5; i++) {
            var offset = spread * Mathf.Lerp(1, factor, i / 5f);
            TouchManager.HostTouchMove(0, centre - offset);
            TouchManager.HostTouchMove(1, centre + offset);
            Frame();
        }
        TouchManager.HostTouchUp(0, centre - spread * factor);
        TouchManager.HostTouchUp(1, centre + spread * factor);
        Frame();
    }

    // GameObject.Find, else an object of that name under an active root, inactive ones included.
    public static GameObject FindObject(string name) {
        // GameObject.Find finds active objects only. The fallback also reaches inactive children,
        // but only under active roots, and returns the first match in hierarchy order.
        var found = GameObject.Find(name);
        if (found != null) {
            return found;
        }
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            if (!root.activeSelf) {
                continue;
            }
            foreach (var child in root.GetComponentsInChildren<Transform>(true)) {
                if (child.name == name) {
                    return child.gameObject;
                }
            }
        }
        return null;
    }

    static void Click(string objectName, string methodName, string argument) {
        var target = FindObject(objectName);
        if (target == null) {
            Console.WriteLine("no object " + objectName);
            return;
        }
        // An object found inactive is reported, not clicked.
        if (!target.activeInHierarchy) {
            Console.WriteLine(objectName + " is not shown");
            return;
        }
        foreach (var component in target.GetComponents<Component>()) {
            foreach (var method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
                var parameters = method.GetParameters();
                var given = argument == null ? 0 : 1;
                // A method matches when its name fits, it takes at least as many parameters as
                // given, and the parameter after the given ones, if any, is optional.
                if (method.Name != methodName || parameters.Length < given
                    || (parameters.Length > given && !parameters[given].IsOptional)) {
                    continue;
                }
                // Optional parameters get their declared defaults; the given argument then
                // replaces the first one.
                var arguments = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++) {
                    arguments[i] = parameters[i].DefaultValue;
                }
                if (given == 1) {
                    try {
                        // The word becomes the parameter's type, for example "3" for an int. If it
                        // fails, the loop moves on to the next method, so another overload whose
                        // type fits can still match.
                        arguments[0] = Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture);
                    }
                    catch (Exception exception) when (exception is FormatException || exception is InvalidCastException) {
                        continue;
                    }
                }
                try {
                    method.Invoke(component, arguments);
                }
                catch (TargetInvocationException exception) {
                    // An exception thrown inside the called method is logged, and the click still
                    // counts: a frame passes and the search ends.
                    Debug.LogException(exception.InnerException);
                }
                Frame();
                return;
            }
        }
        Console.WriteLine("no method " + methodName + " on " + objectName);
    }

    static void Set(string objectName, string value) {
        var target = FindObject(objectName);
        var toggle = target == null ? null : target.GetComponent<Toggle>();
        var slider = target == null ? null : target.GetComponent<Slider>();
        // A control that is not interactable refuses the value before it is parsed.
        if ((toggle != null && !toggle.interactable) || (slider != null && !slider.interactable)) {
            Console.WriteLine(objectName + " is disabled");
            return;
        }
        if (toggle != null) {
            // bool.Parse accepts only true or false (any case); other words raise FormatException
            // and print the usage. Setting isOn or value through these properties fires the
            // control's change listeners.
            toggle.isOn = bool.Parse(value);
        }
        else if (slider != null) {
            slider.value = Number(value);
        }
        else {
            Console.WriteLine("no Toggle or Slider " + objectName);
            return;
        }
        Frame();
    }

    static void Show() {
        var camera = Camera.main;
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        if (camera != null) {
            Console.WriteLine("camera " + Position(camera.transform.position)
                + (camera.orthographic ? " size " + Format(camera.orthographicSize) : " fov " + Format(camera.fieldOfView)));
        }
        var roots = SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (var root in roots) {
            ShowObject(root.transform, "");
        }
        // Then the objects kept across scenes (DontDestroyOnLoad): the AudioController, the music and ambience playing.
        foreach (var kept in UnityEngine.Object.FindObjectsOfType<Transform>()) {
            if (kept.parent == null && Array.IndexOf(roots, kept.gameObject) < 0) {
                ShowObject(kept, "");
            }
        }
    }

    static void ShowObject(Transform transform, string indent) {
        // An inactive object is skipped with its whole subtree.
        if (!transform.gameObject.activeSelf) {
            return;
        }
        var line = new StringBuilder(indent + transform.name + " " + Position(transform.position));
        var sheep = transform.GetComponent<SheepAI>();
        var wolf = transform.GetComponent<WolfAI>();
        var bat = transform.GetComponent<BatAI>();
        var text = transform.GetComponent<TextMeshProUGUI>();
        var image = transform.GetComponent<Image>();
        var gm = transform.GetComponent<GameManager>();
        float volume;
        // GetFloat returns false when the mixer has no such exposed parameter, and then no music
        // level is printed.
        if (gm != null && gm.AudioMixer.GetFloat("MusicVolume", out volume)) {
            line.Append(" music " + Format(volume) + " dB");
        }
        if (sheep != null) {
            line.Append(" sheep:" + sheep.GetState());
        }
        if (wolf != null) {
            line.Append(" wolf:" + wolf.State);
        }
        if (bat != null) {
            line.Append(" bat:" + bat.State);
        }
        if (text != null) {
            line.Append(" \"" + text.text + "\"");
        }
        var toggle = transform.GetComponent<Toggle>();
        var slider = transform.GetComponent<Slider>();
        if (toggle != null) {
            line.Append(toggle.isOn ? " on" : " off");
        }
        if (slider != null) {
            line.Append(" value " + Format(slider.value));
        }
        if (image != null && image.sprite != null) {
            line.Append(" [" + image.sprite.name + "]");
        }
        Console.WriteLine(line);
        foreach (Transform child in transform) {
            ShowObject(child, indent + "  ");
        }
    }

    static string Position(Vector3 position) {
        // Only x and y are printed.
        return "(" + Format(position.x) + ", " + Format(position.y) + ")";
    }

    static string Format(float value) {
        // Up to two decimals with trailing zeros dropped: 3 prints as "3", -2.5 as "-2.5" and
        // 0.333 as "0.33".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
