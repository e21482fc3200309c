using System;
using UnityEngine;

// The start: builds the first scene, then runs the player's typed commands until the input ends or the game quits.
public static class Program {
    public static void Main(string[] args) {
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.SceneExists = Scenes.Exists;
        EngineHost.SceneLoaded += name => Console.WriteLine("== scene " + name);
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Commands.Frame(); // the first frame is on screen before the player acts
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
            if (!Commands.Execute(line)) {
                break;
            }
        }
        if (EngineHost.QuitRequested) {
            Console.WriteLine("== quit");
        }
    }
}
