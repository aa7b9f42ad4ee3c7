// The start: does the Unity engine's part for src/script.cs on a console. It builds the scene's
// objects, hands them to the script, calls Start and Update by name as the engine does, turns typed
// lines into the buttons' calls and fixed steps, and prints the screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program {
    const BindingFlags Buttons = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    public static void Main(string[] args) {
        int width = args.Length > 1 ? int.Parse(args[0]) : 1920;
        int height = args.Length > 1 ? int.Parse(args[1]) : 1080;
        Run(LoadScene(width, height), Console.In);
    }

    /// <summary>
    /// Creates what the scene holds, one object for each of the script's public fields, then runs
    /// Start and the first frame's Update.
    /// </summary>
    public static script LoadScene(int width, int height) {
        Screen.width = width;
        Screen.height = height;
        script game = new script();
        foreach (FieldInfo field in typeof(script).GetFields()) {
            field.SetValue(game, Activator.CreateInstance(field.FieldType));
        }
        game.easyHS.text = game.mediumHS.text = game.hardHS.text = "Highscore: -";
        Call(game, "Start");
        Call(game, "Update");
        return game;
    }

    /// <summary>
    /// One fixed step: FixedUpdate, the physics' push (the player and the ball are one unit across,
    /// so when they overlap the ball moves by the player's step), then a frame's Update.
    /// </summary>
    public static void Step(script game) {
        Vector3 before = game.player.transform.position;
        Call(game, "FixedUpdate");
        Vector3 after = game.player.transform.position;
        Vector3 ball = game.ball.transform.position;
        if ((ball.x - after.x) * (ball.x - after.x) + (ball.y - after.y) * (ball.y - after.y) < 1) {
            game.ball.transform.position = new Vector3(ball.x + after.x - before.x, ball.y + after.y - before.y, ball.z);
        }
        Call(game, "Update");
    }

    /// <summary>
    /// Reads lines until the input ends or the game quits: a button's method name calls it and draws
    /// a frame (Update), a whole number N runs N fixed steps.
    /// </summary>
    public static void Run(script game, TextReader input) {
        Print(game);
        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null) {
            line = line.Trim();
            MethodInfo button = line.Length > 0 ? typeof(script).GetMethod(line, Buttons, Type.EmptyTypes) : null;
            if (button != null) {
                button.Invoke(game, null);
                Call(game, "Update");
            } else if (int.TryParse(line, NumberStyles.None, CultureInfo.InvariantCulture, out int steps)) {
                for (int i = 0; i < steps; i++) {
                    Step(game);
                }
            } else {
                Console.WriteLine("unknown command; type a number of fixed steps or one of: " + string.Join(" ", typeof(script).GetMethods(Buttons).Select(method => method.Name)));
                continue;
            }
            Print(game);
        }
    }

    static void Call(script game, string name) {
        typeof(script).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(game, null);
    }

    /// <summary>The names of the active panels, in the script's order.</summary>
    public static string ActivePanels(script game) {
        var panels = typeof(script).GetFields().Where(field => field.Name.EndsWith("Panel") && ((GameObject)field.GetValue(game)).activeSelf);
        return string.Join(" ", panels.Select(field => field.Name));
    }

    static void Print(script game) {
        Console.WriteLine("-- panels: " + ActivePanels(game));
        Console.WriteLine("   score: " + game.score.text + " | endScore: " + game.endScore.text + " | highscoreText: " + game.highscoreText.text + " " + Format(game.highscoreText.color));
        Console.WriteLine("   easy: " + game.easyHS.text + " " + Format(game.easy.image.color) + " | medium: " + game.mediumHS.text + " " + Format(game.medium.image.color) + " | hard: " + game.hardHS.text + " " + Format(game.hard.image.color));
        Console.WriteLine("   player: " + Format(game.player.transform.position) + " | ball: " + Format(game.ball.transform.position) + " | camera size: " + game.mainCamera.orthographicSize);
    }

    static string Format(Color colour) {
        return FormattableString.Invariant($"rgb({colour.r * 255:0}, {colour.g * 255:0}, {colour.b * 255:0})");
    }

    static string Format(Vector3 position) {
        return FormattableString.Invariant($"({position.x:0.00}, {position.y:0.00})");
    }
}
