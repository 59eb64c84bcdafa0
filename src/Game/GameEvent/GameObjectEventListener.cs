/*
 * A listener component that passes a GameObject event's value to an Inspector-configured
 * UnityEvent.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class GameObjectEventListener : GameEventListener<GameObject>
    {
    }
}
