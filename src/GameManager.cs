/*
 * Runs the game's start, pause and end flow through a single static instance. Awake registers the
 * instance and disables the human manager. Start then pauses the game, and StartGame resumes it
 * and re-enables the human manager. SetGameEnd picks a background color target, raises the static
 * end flag and starts a one-second unscaled fade, which shows the end screen when it finishes.
 */
using Game.GameEvent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    internal static bool isEnd = false;

    public ColorBackGround backGround;

    public HumanManager humanManager;

    bool _pause = false;
    /// <summary>
    /// Reads and writes go through instance, so the property works only after Awake has run.
    /// Setting it drives Time.timeScale to 0 or 1, which freezes or resumes everything that uses
    /// scaled delta time.
    /// </summary>
    public static bool pause
    {
        get => instance._pause; set
        {
            instance._pause = value;
            Time.timeScale = instance._pause ? 0 : 1;
        }
    }
    public enum EndType
    {
        None,
        OnlyWhite,
        OnlyBlack,
        AllDeath
    }

    private void Awake()
    {
        instance = this;
        humanManager.enabled = false;
    }

    private void Start()
    {
        pause = true;
    }

    public void StartGame()
    {
        pause = false;
        humanManager.enabled = true;
    }

    /// <summary>
    /// Stays 0 unless OnlyWhite sets it to 1, so None, AllDeath and OnlyBlack all fade the
    /// background toward 0.
    /// </summary>
    float endColor = 0;

    public void SetGameEnd(EndType endType)
    {
        switch (endType)
        {
            case EndType.OnlyWhite:
                endColor = 1;
                break;
            case EndType.OnlyBlack:
                endColor = 0;
                break;
            case EndType.None:
                break;
            case EndType.AllDeath:
                break;
        }
        isEnd = true;
        StartCoroutine(EndRoutine());
    }
    IEnumerator EndRoutine()
    {
        // Yielding the returned Coroutine waits for the whole fade. The fade uses unscaled time,
        // so it still completes when pause has set timeScale to 0.
        yield return this.LerpHandlerRoutine_UnScale(1, t =>
        {
            backGround.LerpToValue(endColor, t);
        });
        UICanvas.instance.EndScreen(0f);
    }

    public void UIButton_ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

}
