/*
 * Tracks registered humans and counts them each frame as white (>= 1), black (<= 0) or gray. It
 * raises a count event for each group. Once no gray humans remain, it raises the end-game event
 * for whichever colors survive. Humans enter and leave the tally through AddHuman and RemoveHuman.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.GameEvent;

public class HumanManager : MonoBehaviour
{
    public EndGameEvent EndGameEvent;

    /// <summary>
    /// Caches each human's ColorValue, so the per-frame count does not call GetComponent.
    /// </summary>
    private readonly Dictionary<GameObject, ColorValue> humanColorValues = new Dictionary<GameObject, ColorValue>();

    public IntEvent whiteCountEvent;

    public IntEvent blackCountEvent;

    public IntEvent grayCountEvent;

    private int whiteCount;

    private int blackCount;

    private int grayCount;

    private void Update()
    {
        // Counting first means CheckEnd judges this frame's numbers.
        UpdateCount();
        CheckEnd();
    }

    private void UpdateCount(bool forceRaise = false)
    {
        int nextWhiteCount = 0;
        int nextGrayCount = 0;
        int nextBlackCount = 0;
        // Values are clamped to 0..1, so the >= and <= tests in practice match exactly 1 and
        // exactly 0.
        foreach (var item in humanColorValues)
        {
            var value = item.Value.value;
            if (value >= 1)
            {
                nextWhiteCount++;
                continue;
            }

            if (value <= 0)
            {
                nextBlackCount++;
                continue;
            }
            nextGrayCount++;
        }
         Debug.Log($"white = {nextWhiteCount}, gray = {nextGrayCount}, black = {nextBlackCount}");
        // These raise every count every frame; the checks below raise again when a count differs
        // from the last frame or forceRaise is set.
        whiteCountEvent.Raise(nextWhiteCount);
        blackCountEvent.Raise(nextBlackCount);
        grayCountEvent.Raise(nextGrayCount);

        if (forceRaise || nextWhiteCount != whiteCount)
        {
            whiteCountEvent.Raise(nextWhiteCount);
        }

        if (forceRaise || nextBlackCount != blackCount)
        {
            blackCountEvent.Raise(nextBlackCount);
        }
        if (forceRaise || nextGrayCount != grayCount)
        {
            grayCountEvent.Raise(nextGrayCount);
        }

        whiteCount = nextWhiteCount;
        blackCount = nextBlackCount;
        grayCount = nextGrayCount;
    }

    private void CheckEnd()
    {
        // The game continues while any gray human exists.
        if (grayCount > 0)
        {
            return;
        }

        // With no gray humans: no whites and no blacks gives AllDeath, for example after an empty
        // dictionary; no whites gives OnlyBlack; no blacks gives OnlyWhite. White 2 and black 3
        // raises nothing, and every qualifying frame raises again.
        if (whiteCount == 0 && blackCount == 0)
        {
            EndGameEvent.Raise(GameManager.EndType.AllDeath);
        }
        else if (whiteCount == 0)
        {
            EndGameEvent.Raise(GameManager.EndType.OnlyBlack);
        }
        else if (blackCount == 0)
        {
            EndGameEvent.Raise(GameManager.EndType.OnlyWhite);
        }
    }

    public void AddHuman(GameObject human)
    {
        // A repeated add refreshes the cached ColorValue instead of letting Dictionary.Add throw
        // on the duplicate key.
        if (humanColorValues.ContainsKey(human))
        {
            humanColorValues[human] = human.GetComponent<ColorValue>();
            return;
        }

        humanColorValues.Add(human, human.GetComponent<ColorValue>());
    }

    public void RemoveHuman(GameObject human)
    {
        // Removing an unknown human does nothing.
        if (!humanColorValues.ContainsKey(human))
        {
            return;
        }

        humanColorValues.Remove(human);
    }
}
