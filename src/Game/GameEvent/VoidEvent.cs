/*
 * An argument-free event asset: Raise calls every handler added through Register and not yet
 * removed through Unregister.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/Void Event", fileName = "Void Event")]
    public class VoidEvent : ScriptableObject
    {
        public delegate void BaseGameEventHandler();

        private event BaseGameEventHandler events;

        public void Raise()
        {
            // With no handlers registered the event is null, so Raise then does nothing.
            events?.Invoke();
        }

        public void Register(BaseGameEventHandler handler)
        {
            events += handler;
        }

        public void Unregister(BaseGameEventHandler handler)
        {
            // Removing a handler that was never added leaves the event unchanged.
            events -= handler;
        }
    }
}
