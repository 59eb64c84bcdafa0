/*
 * A listener component that passes a bool event's value to an Inspector-configured UnityEvent.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class BoolEventListener : GameEventListener<bool>
    {
    }
}
