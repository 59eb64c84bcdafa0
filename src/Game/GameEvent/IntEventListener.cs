/*
 * A listener component that passes an int event's value to an Inspector-configured UnityEvent.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class IntEventListener : GameEventListener<int>
    {
    }
}
