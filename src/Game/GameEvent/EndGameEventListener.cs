/*
 * Listener specialization of GameEventListener for GameManager end-type payloads.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class EndGameEventListener : GameEventListener<global::GameManager.EndType>
    {
    }
}
