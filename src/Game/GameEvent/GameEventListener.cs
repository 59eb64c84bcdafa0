/*
 * Components that link an event asset to a UnityEvent set up in the Inspector, in one-argument and
 * two-argument forms. Each hands its UnityEvent's Invoke to the asset's Register in Awake and to
 * Unregister in OnDestroy, for the component's lifetime.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

namespace Game.GameEvent
{
    public class GameEventListener<T> : MonoBehaviour
    {
        [SerializeField] private GameEvent<T> gameEvent;

        [SerializeField] private GameUnityEvent unityEvent;

        private void Awake()
        {
            gameEvent.Register(unityEvent.Invoke);
        }

        void OnDestroy()
        {
            gameEvent.Unregister(unityEvent.Invoke);
        }

        /// <summary>
        /// The concrete, Serializable subclass lets Unity serialize and show the generic UnityEvent
        /// in the Inspector.
        /// </summary>
        [Serializable] public class GameUnityEvent : UnityEvent<T> { }
    }

    public class GameEventListener<T, T1> : MonoBehaviour
    {
        [SerializeField] private GameEvent<T, T1> gameEvent;

        [SerializeField] private GameUnityEvent unityEvent;

        private void Awake()
        {
            gameEvent.Register(unityEvent.Invoke);
        }

        void OnDestroy()
        {
            gameEvent.Unregister(unityEvent.Invoke);
        }

        [Serializable] public class GameUnityEvent : UnityEvent<T, T1> { }
    }
}
