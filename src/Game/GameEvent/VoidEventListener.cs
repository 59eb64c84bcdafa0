/*
 * From Awake until OnDestroy, forwards a VoidEvent's raises to an Inspector-configured UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game.GameEvent
{
    public class VoidEventListener : MonoBehaviour
    {
        [SerializeField] private VoidEvent gameEvent;

        [SerializeField] private UnityEvent unityEvent;

        private void Awake()
        {
            gameEvent.Register(unityEvent.Invoke);
        }

        void OnDestroy()
        {
            // A new delegate for the same Invoke compares equal, so this removes the one added in
            // Awake.
            gameEvent.Unregister(unityEvent.Invoke);
        }
    }
}
