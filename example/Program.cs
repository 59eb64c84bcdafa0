// The start: the engine's part and no more. Builds the scene, runs frames and takes the player's input as
// lines of text (one command a line, '#' starts a comment); ends at the end of input or on Application.Quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // A fixed seed makes each run over the same input lines draw the same random numbers.
        UnityEngine.Random.InitState(1);
        GameScene.Open();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Text from the first '#' on is dropped and the rest is split on spaces with empty
            // pieces removed, so a blank or comment-only line gives no words and Run does nothing.
            Run(line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>
    /// Invariant culture reads '1.5' the same under any system locale; a word that is not a number
    /// throws FormatException.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Run(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "mouse" when words.Length == 3:
                var camera = Camera.main.transform.position;
                // The typed point is made relative to the camera: with the camera at (2, 1),
                // 'mouse 5 3' sets mousePosition to (3, 2).
                Input.mousePosition = new Vector3(Number(words[1]) - camera.x, Number(words[2]) - camera.y);
                break;
            case "down" when words.Length == 2:
            case "up" when words.Length == 2:
                // The first word picks the state: 'down 0' presses button 0, 'up 0' releases it.
                Input.SetMouseButton(int.Parse(words[1]), words[0] == "down");
                break;
            case "key" when words.Length == 2 && Enum.TryParse<KeyCode>(words[1], out var key):
                Input.PressKey(key);
                break;
            case "click" when words.Length == 2:
                if (!GameScene.Click(words[1]))
                {
                    Console.WriteLine($"> {words[1]} is not showing");
                }
                break;
            case "wait" when words.Length == 2:
                // Engine.Run rounds to whole 0.02 s frames, half to even: 'wait 1' runs 50 frames,
                // 'wait 0.01' runs none.
                Engine.Run(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"> unknown line: {string.Join(' ', words)}");
                break;
        }
    }

    static void Show()
    {
        var showing = GameScene.panels.Where(panel => panel.activeInHierarchy).Select(panel => panel.name);
        Console.WriteLine($"> time scale {Time.timeScale}, panels: {string.Join(", ", showing)}");
        foreach (var renderer in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.enabled))
        {
            var animator = renderer.GetComponent<Animator>();
            Console.WriteLine($">   {renderer.transform.path} {renderer.transform.position} colour {renderer.material.GetFloat("_ColorValue"):0.00}"
                + (animator != null ? $" {animator.lastTrigger}" : ""));
        }
    }
}
