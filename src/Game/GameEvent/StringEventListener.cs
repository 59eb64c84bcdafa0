/*
 * A listener component that passes a string event's value to an Inspector-configured UnityEvent.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class StringEventListener : GameEventListener<string>
    {
    }
}
