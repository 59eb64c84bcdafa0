/*
 * Checks that each typed event asset reaches the UnityEvent of its matching listener component,
 * wired as GameScene.Listen does, and that a destroyed listener hears no more.
 */
using Game.GameEvent;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EventChannelTests : SceneTest
{
    /// <summary>
    /// Builds one event and listener, raises value once and returns what the listener's UnityEvent
    /// passed on; default(T) comes back if nothing was heard.
    /// </summary>
    static T Heard<TEvent, TListener, T>(T value) where TEvent : GameEvent<T>, new() where TListener : GameEventListener<T>
    {
        var gameEvent = ScriptableObject.CreateInstance<TEvent>();
        var listener = new GameObject("Listener");
        // The listener is wired while its object is inactive and enabled only once its fields are
        // set.
        listener.SetActive(false);
        T heard = default;
        GameScene.Listen<TListener, T>(listener, gameEvent, value => heard = value);
        listener.SetActive(true);
        gameEvent.Raise(value);
        return heard;
    }

    [Fact]
    public void ARaisedEventReachesItsListenersUnityEventWithItsValue()
    {
        var target = new GameObject("Target");
        Assert.Equal(7, Heard<IntEvent, IntEventListener, int>(7));
        Assert.True(Heard<BoolEvent, BoolEventListener, bool>(true));
        Assert.Equal(0.5f, Heard<FloatEvent, FloatEventListener, float>(0.5f));
        Assert.Equal("grey", Heard<StringEvent, StringEventListener, string>("grey"));
        Assert.Same(target, Heard<GameObjectEvent, GameObjectEventListener, GameObject>(target));
        Assert.Equal(GameManager.EndType.OnlyBlack, Heard<EndGameEvent, EndGameEventListener, GameManager.EndType>(GameManager.EndType.OnlyBlack));
    }

    [Fact]
    public void AVoidEventReachesItsListenerUntilTheListenerIsDestroyed()
    {
        var gameEvent = ScriptableObject.CreateInstance<VoidEvent>();
        var go = new GameObject("Listener");
        go.SetActive(false);
        var listener = go.AddComponent<VoidEventListener>();
        GameScene.Set(listener, "gameEvent", gameEvent);
        int heard = 0;
        ((UnityEvent)GameScene.Field(listener, "unityEvent").GetValue(listener)).AddListener(() => heard++);
        go.SetActive(true);

        gameEvent.Raise();
        // The Frame lets the destroy take effect, after which the second raise is not heard, so
        // heard stays at 1.
        Object.Destroy(go);
        Engine.Frame();
        gameEvent.Raise();

        Assert.Equal(1, heard);
    }
}
