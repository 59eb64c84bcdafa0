/*
 * Tests the player: a left press walks to the pointer, a right press picks a ball, holding right
 * aims and releasing throws, and balls and bombs change colours. Pick and Throw drive the mouse
 * over a run of frames.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    readonly PlayerCharater player;

    public PlayerTests()
    {
        player = Get<PlayerCharater>("Player");
        Play();
    }

    /// <summary>
    /// Points at the ball and right-presses, then gives 1.5 s for the walk and the pick.
    /// </summary>
    void Pick(ColorBall ball)
    {
        Mouse(ball.transform.position.x, ball.transform.position.y);
        Press(1);
        Engine.Run(1.5f);
    }

    /// <summary>
    /// Holding the right button 0.06 s at the target must reach Aims; releasing and 0.04 s more
    /// makes the throw.
    /// </summary>
    void Throw(Vector3 at)
    {
        Input.SetMouseButton(1, true);
        Mouse(at.x, at.y);
        Engine.Run(0.06f);
        Assert.Equal(PlayerCharater.State.Aims, player.currentState);
        Input.SetMouseButton(1, false);
        Engine.Run(0.04f);
    }

    [Fact]
    public void ALeftPressWalksToThePointerShowingTheArrowUntilArrival()
    {
        var animator = Get<Animator>("Player/Visual");
        Mouse(-3, -2);
        // From (0, -3) to (-3, -2) is about 3.16 units at speed 5, about 0.63 s, so the player is
        // still walking at 0.2 s and has arrived by 1.2 s.
        Press(0);
        Engine.Run(0.2f);
        Assert.True(GameObject.Find("MoveToArrow"));
        Assert.Equal("walk", animator.lastTrigger);
        Assert.True((GameObject.Find("Player/Visual").transform.rotation * Vector3.forward).z < 0);
        Engine.Run(1);
        Assert.True(Vector3.Distance(new Vector3(-3, -2), player.transform.position) < 0.1f);
        Assert.False(GameObject.Find("MoveToArrow"));
        Assert.Equal("idle", animator.lastTrigger);
    }

    [Fact]
    public void ARightPressOnABallPicksItAndOnEmptyGroundDoesNothing()
    {
        var ball = Ball("Balls", -2, -3, 0.1f);
        Mouse(2, -3);
        Press(1);
        Engine.Run(0.5f);
        Assert.Equal(PlayerCharater.State.Idle, player.currentState);

        Pick(ball);
        Assert.Equal(PlayerCharater.State.Hold, player.currentState);
        Assert.Equal(0.41f, player.colorValue.value, 3);
        // A held ball gets float.MaxValue as its timer, so it does not expire while held.
        Assert.Equal(float.MaxValue, ball.disableTimer);
        Assert.Same(GameObject.Find("Player/Hand").transform, ball.transform.parent);
    }

    [Fact]
    public void HoldingRightAimsAndReleasingThrowsTowardThePointer()
    {
        var ball = Ball("Balls", 1, -3, 0.1f);
        Pick(ball);
        var from = ball.transform.position;
        Throw(from + new Vector3(-5, 0));
        Assert.True((GameObject.Find("Player/Visual").transform.rotation * Vector3.forward).z < 0);
        Assert.Null(ball.transform.parent);
        var x = ball.transform.position.x;
        Engine.Run(0.5f);
        // The ball flies at throwForce 8, so 0.5 s carries it 4 units toward the pointer, which is
        // 5 units to the left.
        Assert.Equal(x - 0.5f * 8, ball.transform.position.x, 2);
    }

    [Fact]
    public void AThrownBallReachingAHumanMovesItsColourAndIsGone()
    {
        var ball = Ball("Balls", 1, -3, 0.1f);
        Pick(ball);
        var human = GameObject.Find("Human 4");
        // The player is put 2 left of and 1 below Human 4, and the throw aims at Human 4 itself.
        player.transform.position = human.transform.position + new Vector3(-2, -1);
        Throw(human.transform.position);
        Engine.Run(0.3f);
        Assert.False(ball);
        Assert.Equal(0.41f, Get<Renderer>("Human 4/Visual").material.GetFloat("_ColorValue"), 3);
        Assert.Equal("Absorb", Get<Animator>("Human 4/Visual").lastTrigger);
    }

    [Fact]
    public void APickedBombMovesEveryColourWithinItsRadiusAndIsGone()
    {
        var human = GameObject.Find("Human 4");
        human.transform.position = new Vector3(2, -3);
        var bomb = Ball("Bombs", 0.5f, -3, 0.9f);
        // The 0.9 bomb sits 1.5 units from Human 4; picking it moves both the player and Human 4
        // to 0.61, while far-off Human 1 keeps 0.51.
        Pick(bomb);
        Assert.False(bomb);
        Assert.Equal(0.61f, human.GetComponent<ColorValue>().value, 3);
        Assert.Equal(0.61f, player.colorValue.value, 3);
        Assert.Equal(0.51f, GameObject.Find("Human 1").GetComponent<ColorValue>().value, 3);
    }
}
