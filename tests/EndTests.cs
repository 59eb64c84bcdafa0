/*
 * Tests how the game ends on the built scene: HumanManager's counts decide the end type, which the
 * constructor records from EndGameEvent, and GameManager.SetGameEnd turns the background toward
 * the end colour before the End panel shows.
 */
using Game.GameEvent;
using UnityEngine;
using Xunit;

public class EndTests : SceneTest
{
    readonly HumanManager manager;

    GameManager.EndType end;

    public EndTests()
    {
        manager = Get<HumanManager>("HumanManager");
        // Registered before Play, so end holds the last type raised and keeps its default if none
        // is.
        manager.EndGameEvent.Register(type => end = type);
        Play();
    }

    static void Colour(int number, float value) => GameObject.Find($"Human {number}").GetComponent<ColorValue>().value = value;

    [Fact]
    public void TheCountEndsTheGameOnlyWhiteOnceNoGreyIsLeft()
    {
        int white = 0;
        manager.whiteCountEvent.Register(count => white = count);
        Colour(1, 1);
        Colour(2, 1);
        Colour(3, 1);
        Engine.Frame();
        Assert.Equal(3, white);
        Assert.Equal(GameManager.EndType.None, end);
        // Three white of four leaves one grey, so there is no end yet; the fourth makes white 4
        // and grey 0, which ends OnlyWhite.
        Colour(4, 1);
        Engine.Frame();
        Assert.Equal(GameManager.EndType.OnlyWhite, end);
        Assert.Contains("white = 4, gray = 0, black = 0", log.ToString());
    }

    [Fact]
    public void TheEndTurnsTheBackgroundToTheEndColourOverAnUnscaledSecondThenShowsTheEndPanel()
    {
        // Escape pauses first, making timeScale 0, so the background can only move by unscaled
        // time: under 0.49 after 0.5 s, then at 0 with End shown after 1.1 s.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        GameManager.instance.SetGameEnd(GameManager.EndType.OnlyBlack);
        Engine.Run(0.5f);
        Assert.InRange(Get<Renderer>("Background").material.GetFloat("_ColorValue"), 0, 0.49f);
        Assert.False(GameObject.Find("Canvas/End"));
        Engine.Run(0.6f);
        Assert.Equal(0, Get<Renderer>("Background").material.GetFloat("_ColorValue"), 3);
        Assert.True(GameObject.Find("Canvas/End"));
    }

    [Fact]
    public void OnlyWhiteTurnsTheBackgroundWhite()
    {
        EndWith(1);
        Assert.Equal(1, Get<Renderer>("Background").material.GetFloat("_ColorValue"), 3);
    }

    [Fact]
    public void OnlyBlackEndsWhenNoWhiteIsLeftAndAllDeathWhenNoHumanIsLeft()
    {
        Colour(1, 1);
        Colour(2, 0);
        Colour(3, 0);
        Colour(4, 0);
        Engine.Frame();
        Assert.Equal(GameManager.EndType.None, end);
        // Human 1 is the only white, so removing it ends OnlyBlack; removing every human then ends
        // AllDeath.
        Object.Destroy(GameObject.Find("Human 1"));
        Engine.Run(0.04f);
        Assert.Equal(GameManager.EndType.OnlyBlack, end);
        foreach (var human in Object.FindObjectsOfType<HumanData>())
        {
            Object.Destroy(human.gameObject);
        }
        Engine.Run(0.04f);
        Assert.Equal(GameManager.EndType.AllDeath, end);
    }
}
