/*
 * Tests humans in the running scene: ball spawning and expiry, wandering, turning at a wall,
 * stopping on contact, resting while paused, dashing to and absorbing balls, attacking and
 * particles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HumanTests : SceneTest
{
    public HumanTests()
    {
        Play();
    }

    /// <summary>
    /// Moves a human, points its Dir child along +x and sets its colour value.
    /// </summary>
    static GameObject Human(int number, float x, float y, float value)
    {
        var human = GameObject.Find($"Human {number}");
        human.transform.position = new Vector3(x, y);
        GameObject.Find($"Human {number}/Dir").transform.up = new Vector3(1, 0);
        human.GetComponent<ColorValue>().value = value;
        return human;
    }

    static Vector3[] Positions() => UnityEngine.Object.FindObjectsOfType<HumanData>().Select(h => h.transform.position).ToArray();

    [Fact]
    public void BallsSpawnInTheZoneColouredByXAndGoAfterTheirTimer()
    {
        Engine.Run(1.1f);
        var balls = Get<RandomBall>("Balls").GetComponentsInChildren<ColorBall>();
        Assert.Equal(2, balls.Length);
        Assert.Single(Get<RandomBall>("Bombs").GetComponentsInChildren<CollorBomb>());
        foreach (var ball in balls)
        {
            var position = ball.transform.position;
            Assert.InRange(position.x, -7, 7);
            Assert.InRange(position.y, -4, 4);
            // A ball's colour follows its x across the zone: x -7 gives 0, 0 gives 0.5 and 7 gives
            // 1.
            Assert.Equal((position.x + 7) / 14, ball.GetComponent<ColorValue>().value, 3);
            Assert.InRange(ball.disableTimer, 6, 13);
        }
        Engine.Run(13);
        Assert.All(balls, ball => Assert.False(ball));
    }

    [Fact]
    public void HumansWanderTurnBackAtAWallStopOnBumpingAndRestWhilePaused()
    {
        var start = Positions();
        Engine.Run(5);
        Assert.NotEqual(start, Positions());
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<HumanVisual>(), visual => (visual.transform.rotation * Vector3.forward).z < 0);

        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        var paused = Positions();
        Engine.Run(2);
        Assert.Equal(paused, Positions());
        GameScene.Click("Resume");

        // x 7.5 lies just inside the wall edge at 8 made by GameScene; Walk there must turn Dir to
        // face -x.
        var human = Human(1, 7.5f, 0, 0.51f);
        _ = human.GetComponent<HumanAI>().Walk();
        Assert.Equal(-1, GameObject.Find("Human 1/Dir").transform.up.x, 3);

        human.GetComponent<HumanAI>().enabled = false;
        var move = human.GetComponent<MoveForward>();
        move.StartMove(1);
        // Human 2 is put half a unit ahead on the same row, and one frame is enough for the moving
        // human to stop.
        Human(2, 7, 0, 0.51f);
        Engine.Frame();
        Assert.False(move.IsMove);
    }

    [Fact]
    public void AGreyHumanDashesToABallThatMovesItToItsSideAndAbsorbsIt()
    {
        var human = Human(1, -6, -3.5f, 0.51f);
        // The ball is 2 units to the right, inside the sight distance of 5; absorbing it moves the
        // human's value by 0.1, from 0.51 to 0.61.
        var ball = Ball("Balls", -4, -3.5f, 0.9f);
        Engine.Run(2);
        Assert.Contains("Human 1 Dash target = Ball(Clone)", log.ToString());
        Assert.False(ball);
        Assert.Equal(0.61f, human.GetComponent<ColorValue>().value, 3);
        Assert.Equal("Absorb", Get<Animator>("Human 1/Visual").lastTrigger);
    }

    [Fact]
    public void APureHumanAttacksAHumanOfTheOtherColourUntilItDies()
    {
        var white = Human(1, -6, -3.5f, 1);
        var black = Human(2, -5, -3.5f, 0);
        // White and black start one unit apart, inside the attack distance of 1.5; after 4 s
        // exactly one of them is still alive.
        Engine.Run(4);
        Assert.Contains(" Attack Human ", log.ToString());
        Assert.True(white ^ black);
        // Parses the last count line, e.g. white = 1, gray = 2, black = 0 gives 1, 2, 0: grey must
        // be 2 and the total 3, one fewer than the four humans.
        var counts = log.ToString().Split('\n').Last(line => line.StartsWith("white")).Split(", ").Select(part => int.Parse(part.Split(" = ")[1]));
        Assert.Equal(new[] { 2, 3 }, new[] { counts.ElementAt(1), counts.Sum() });
    }

    [Fact]
    public void APureColourPutsItsParticleWhichMovesAHumanItReaches()
    {
        Human(1, -6, -3.5f, 1);
        Human(2, 6, -3.5f, 0);
        // The particle appears as a child as soon as the colour is set, without running a frame.
        Assert.True(GameObject.Find("Human 1/WhiteParticle(Clone)"));
        Assert.True(GameObject.Find("Human 2/BlackParticle(Clone)"));
        var grey = Human(3, -6, -2.7f, 0.51f).GetComponent<ColorValue>();
        Engine.Frame();
        // Human 3 is 0.8 below Human 1, within the particle radius of 1, so one frame moves its
        // value by 0.01.
        Assert.Equal(0.01f, Mathf.Abs(grey.value - 0.51f), 3);
    }
}
