/*
 * Tests the menus on the built scene: title, rules and start, pause and resume, exit, restart and
 * the click effect; the first and last tests never call Play.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void TitleThenRulesThenStartRunsTimeAndCounting()
    {
        Assert.Equal(0, Time.timeScale);
        // Start sits on the Rule panel, which is not active yet, so the click is refused until
        // Rule is clicked.
        Assert.False(GameScene.Click("Start"));
        Assert.True(GameScene.Click("Rule"));
        Assert.False(GameObject.Find("Canvas/Title"));
        Assert.True(GameScene.Click("Start"));
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("Canvas/Rule"));
        // The first count after start sees all four humans grey.
        Assert.Contains("white = 0, gray = 4, black = 0", log.ToString());
    }

    [Fact]
    public void EscapePausesAndResumeOrEscapeAgainResumes()
    {
        Play();
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameScene.Click("Resume"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("Canvas/Pause"));
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        // Escape toggles: the first press pauses and the second resumes.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ExitQuits()
    {
        Play();
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(GameScene.Click("Exit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RestartLoadsTheSceneAgain()
    {
        Play();
        EndWith(1);
        var human = GameObject.Find("Human 1");
        Assert.True(GameScene.Click("Restart"));
        // The reload waits for the end of a frame, so two frames rebuild the scene and run it
        // once; the old Human 1 is destroyed and a new one stands at its Build position.
        Engine.Frame();
        Engine.Frame();
        Assert.False(human);
        Assert.True(GameObject.Find("Canvas/Title"));
        Assert.Equal(new Vector3(-5, 2), GameObject.Find("Human 1").transform.position);
    }

    [Fact]
    public void APressPutsAClickEffectAtThePointerForTwoUnscaledSeconds()
    {
        Mouse(2, 1);
        Press(1);
        Assert.Equal(new Vector3(2, 1), GameObject.Find("Canvas/ClickEffect(Clone)").transform.position);
        // Without Play the timeScale is 0, so the effect's two seconds must run on unscaled time.
        Engine.Run(1.9f);
        Assert.True(GameObject.Find("Canvas/ClickEffect(Clone)"));
        Engine.Run(0.1f);
        Assert.False(GameObject.Find("Canvas/ClickEffect(Clone)"));
    }
}
