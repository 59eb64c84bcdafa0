/*
 * A listener component that passes a float event's value to an Inspector-configured UnityEvent.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class FloatEventListener : GameEventListener<float>
    {
    }
}
