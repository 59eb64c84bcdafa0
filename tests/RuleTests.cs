/*
 * Checks colour rules in the running scene: clamping and purity, Apply, which balls suit a human,
 * damage and death, and canvas delays. Humans are read by their object names.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    /// <summary>
    /// Finds the human by name on each call rather than keeping a reference.
    /// </summary>
    static ColorValue Value(int human) => GameObject.Find($"Human {human}").GetComponent<ColorValue>();

    [Fact]
    public void AColourIsClampedPutsItsParticleAtZeroOrOneAndStaysOncePure()
    {
        // 1.3 clamps to 1 and -0.3 clamps to 0. Once the value is at 1, a later 0.5 is ignored.
        Value(1).value = 1.3f;
        Value(2).value = -0.3f;
        Assert.Equal(1, Value(1).value);
        Assert.Equal(0, Value(2).value);
        Assert.True(GameObject.Find("Human 1/WhiteParticle(Clone)"));
        Assert.True(GameObject.Find("Human 2/BlackParticle(Clone)"));
        Value(1).value = 0.5f;
        Assert.Equal(1, Value(1).value);
    }

    [Fact]
    public void ApplyMovesTheTargetTowardTheSourceByTheScale()
    {
        Value(1).value = 0.8f;
        Value(1).Apply(Value(2));
        Assert.Equal(0.61f, Value(2).value, 3);
        Value(3).Apply(Value(2), 0.01f);
        Assert.Equal(0.60f, Value(2).value, 3);
    }

    [Fact]
    public void ABallSuitsAHumanWhenItMovesTheHumanFurtherToItsSide()
    {
        // A ball of 0.3 is below the human at 0.4 and pushes it further toward 0, but it is below
        // the human at 0.6 on the other side. Raising the ball to 0.7 swaps both answers.
        var ball = Ball("Balls", 0, 0, 0.3f);
        Value(1).value = 0.4f;
        Value(2).value = 0.6f;
        Assert.True(ball.CheckColor(Value(1)));
        Assert.False(ball.CheckColor(Value(2)));
        ball.GetComponent<ColorValue>().value = 0.7f;
        Assert.False(ball.CheckColor(Value(1)));
        Assert.True(ball.CheckColor(Value(2)));
    }

    [Fact]
    public void DamageMovesAGreyHumanAndKillsAPureOne()
    {
        var grey = GameObject.Find("Human 1").GetComponent<HumanData>();
        var pure = GameObject.Find("Human 2").GetComponent<HumanData>();
        grey.ApplyDamage(-0.1f, pure.gameObject);
        Assert.Equal(0.41f, Value(1).value, 3);
        Assert.Equal("Damage", Get<Animator>("Human 1/Visual").lastTrigger);
        Value(2).value = 1;
        pure.ApplyDamage(-0.1f, grey.gameObject);
        // A pure human that is hit again loses its collider but stays alive until the game is
        // started and about half a second runs. Unity's bool conversion turns false once the
        // object is destroyed.
        Assert.False(pure.GetComponent<Collider2D>().enabled);
        Assert.True(pure);
        GameScene.Click("Rule");
        GameScene.Click("Start");
        Engine.Run(0.52f);
        Assert.False(pure);
    }

    [Fact]
    public void ADelayCountsScaledOrUnscaledTime()
    {
        var calls = new List<string>();
        var canvas = Get<UICanvas>("Canvas");
        canvas.DelayHandlerRoutine(0.5f, true, () => calls.Add("scaled"));
        canvas.DelayHandlerRoutine(0.5f, false, () => calls.Add("unscaled"));
        // Before Play, the scaled delay stays pending even after a second, while the unscaled one
        // fires.
        Engine.Run(1);
        Assert.Equal(new[] { "unscaled" }, calls);
        Play();
        Engine.Run(0.52f);
        Assert.Equal(new[] { "unscaled", "scaled" }, calls);
    }
}
