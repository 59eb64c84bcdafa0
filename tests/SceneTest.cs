/*
 * Base for the scene tests. Its constructor captures console output, seeds Random, releases both
 * mouse buttons and opens the scene, and Dispose restores the console. Helpers drive the scene
 * through mouse input, the Rule and Start buttons, and engine time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test opens the example's scene, drives it with the host's calls and reads the game's objects.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Console.SetOut(log);
        // A fixed seed keeps spawns and other random draws the same across runs.
        UnityEngine.Random.InitState(1);
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, false);
        GameScene.Open();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static T Get<T>(string path)
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    protected static void Mouse(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
    }

    protected static void Press(int button, float seconds = 0.02f)
    {
        Input.SetMouseButton(button, true);
        Engine.Run(seconds);
        Input.SetMouseButton(button, false);
        // One more frame after the release lets the scene see the button go up.
        Engine.Frame();
    }

    protected static void Play()
    {
        GameScene.Click("Rule");
        GameScene.Click("Start");
    }

    /// <summary>Turns every human pure and runs until the end screen.</summary>
    protected static void EndWith(float value)
    {
        foreach (var human in UnityEngine.Object.FindObjectsOfType<HumanData>())
        {
            human.GetComponent<ColorValue>().value = value;
        }
        // Runs 1.1 seconds so the game can react to the new values before the test reads the end
        // screen.
        Engine.Run(1.1f);
    }

    protected static ColorBall Ball(string spawner, float x, float y, float value)
    {
        var spawn = Get<RandomBall>(spawner);
        spawn.CreatBall();
        // Takes the last ColorBall child as the one just created, then moves it and sets its
        // value.
        var ball = spawn.GetComponentsInChildren<ColorBall>().Last();
        ball.transform.position = new Vector3(x, y);
        ball.GetComponent<ColorValue>().value = value;
        return ball;
    }
}
