using System.Collections;
using UnityEngine;

public static class CoroutineExtension
{
    /// <summary>
    /// Запускает корутину. Выполняет действие из делегата (второй параметр) через delay секунд (первый параметр).
    /// </summary>
    public static Coroutine DelayHandlerRoutine(this MonoBehaviour monoBehaviour, float delay, bool scaleable, System.Action actionHandler)
    {
        return monoBehaviour.StartCoroutine(DelayHandlerRoutine(delay, scaleable, actionHandler));
    }

    static IEnumerator DelayHandlerRoutine(float delay, bool scaleable, System.Action actionHandler)
    {
        // A delay of zero or less skips the loop, so the action runs at once, inside
        // StartCoroutine, on the calling frame.
        float t = delay;
        while (t > 0)
        {
            // Scaled time stops while Time.timeScale is 0, so a scaleable delay waits out a pause;
            // unscaled time keeps counting.
            t -= scaleable ? Time.deltaTime : Time.unscaledDeltaTime;
            yield return null;
        }
        // Fires on the first frame where the summed frame times reach delay, so it can run up to
        // one frame late.
        actionHandler();
    }

    /// <summary>
    /// Запускает корутину. Выполняет действие из делегата (второй параметр) в течение времени (первый параметр).
    /// </summary>
    public static Coroutine LerpHandlerRoutine(this MonoBehaviour monoBehaviour, float duration, System.Action<float> lerpHandler)
    {
        return monoBehaviour.StartCoroutine(LerpHandlerRoutine(duration, lerpHandler));
    }

    static IEnumerator LerpHandlerRoutine(float duration, System.Action<float> lerpHandler)
    {
        float t = 0;
        while (t < duration)
        {
            // Scaled time: with Time.timeScale at 0, t stops growing and the handler keeps getting
            // the same value until the game resumes.
            t += Time.deltaTime;
            // The last call can pass a value above 1, e.g. duration 1 and t 1.02 gives 1.02. A
            // duration of 0 or less never calls the handler.
            lerpHandler(Mathf.Max(0, t / duration));
            yield return null;
        }
    }

    /// <summary>
    /// Запускает корутину. Выполняет действие из делегата (второй параметр) в течение времени (первый параметр). <br/>
    /// Не зависит от Time.TimeSCale
    /// </summary>
    public static Coroutine LerpHandlerRoutine_UnScale(this MonoBehaviour monoBehaviour, float duration, System.Action<float> lerpHandler)
    {
        return monoBehaviour.StartCoroutine(LerpHandlerRoutine_Unscale(duration, lerpHandler));
    }

    static IEnumerator LerpHandlerRoutine_Unscale(float duration, System.Action<float> lerpHandler)
    {
        float t = 0;
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            lerpHandler(Mathf.Max(0, t / duration));
            yield return null;
        }
    }

    static IEnumerator AsyncLoad<T>(string resourcePath, System.Action<ResourceRequest> onFinishCallback) where T : Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(resourcePath);
        // The callback runs after loading finishes. It gets the request, not the asset.
        yield return request;
        onFinishCallback(request);
    }
}
