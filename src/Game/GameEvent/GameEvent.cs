/*
 * Event assets carrying one or two values: handlers added by Register run in the order added
 * whenever Raise is called, Raise with none does nothing, and every holder of the same asset
 * shares one handler list.
 */
using UnityEngine;

namespace Game.GameEvent
{
    public class GameEvent<T> : ScriptableObject
    {
        public delegate void BaseGameEventHandler(T value);

        private event BaseGameEventHandler events;

        public void Raise(T value)
        {
            events?.Invoke(value);
        }

        public void Register(BaseGameEventHandler handler)
        {
            events += handler;
        }

        public void Unregister(BaseGameEventHandler handler)
        {
            // Removing a handler that was never added changes nothing; one added twice is removed
            // one instance at a time.
            events -= handler;
        }
    }

    public class GameEvent<T, T1> : ScriptableObject
    {
        public delegate void BaseGameEventHandler(T value, T1 value1);

        private event BaseGameEventHandler events;

        public void Raise(T value, T1 value1)
        {
            events?.Invoke(value, value1);
        }

        public void Register(BaseGameEventHandler handler)
        {
            events += handler;
        }

        public void Unregister(BaseGameEventHandler handler)
        {
            events -= handler;
        }
    }
}
