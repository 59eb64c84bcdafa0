/*
 * Event asset type whose payload is a GameManager end type.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/End Game Event", fileName = "EndGameEvent")]
    public class EndGameEvent : GameEvent<global::GameManager.EndType>
    {
    }
}
