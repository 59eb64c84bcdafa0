// Stand-in for the UniTask package (Cysharp.Threading.Tasks; not Cysharp's code, the package is not served):
// UniTask and UniTask<T> over Task, resumed on the stand-in engine's frames through its SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks;

/// <summary>
/// Unlike the package's UniTask, this struct has no AsyncMethodBuilder attribute, so it can be
/// awaited but cannot be the declared return type of an async method; only UniTask&lt;T&gt; can.
/// </summary>
public readonly struct UniTask
{
    static readonly List<(TaskCompletionSource<bool> source, int frame, float time)> waits = new List<(TaskCompletionSource<bool>, int, float)>();

    readonly Task task;

    UniTask(Task task)
    {
        this.task = task;
    }

    static UniTask()
    {
        Engine.frameUpdate += () =>
        {
            foreach (var wait in waits.ToArray())
            {
                if (wait.source.Task.IsCompleted || (Time.frameCount >= wait.frame && Time.time >= wait.time))
                {
                    waits.Remove(wait);
                    wait.source.TrySetResult(true);
                }
            }
        };
    }

    public TaskAwaiter GetAwaiter() => task.GetAwaiter();

    /// <summary>Resumes on the next frame.</summary>
    public static UniTask NextFrame()
    {
        return Wait(Time.frameCount + 1, 0, CancellationToken.None);
    }

    /// <summary>Resumes once the game's scaled time has run millisecondsDelay on; a cancelled token ends it.</summary>
    public static UniTask Delay(int millisecondsDelay, CancellationToken cancellationToken = default)
    {
        return Wait(0, Time.time + millisecondsDelay / 1000f, cancellationToken);
    }

    static UniTask Wait(int frame, float time, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return new UniTask(Task.FromCanceled(cancellationToken));
        }
        var source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        cancellationToken.Register(() => source.TrySetCanceled(cancellationToken));
        waits.Add((source, frame, time));
        return new UniTask(source.Task);
    }
}

[AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
public readonly struct UniTask<T>
{
    readonly Task<T> task;

    internal UniTask(Task<T> task)
    {
        this.task = task;
    }

    public TaskAwaiter<T> GetAwaiter() => task.GetAwaiter();
}

public struct UniTaskMethodBuilder<T>
{
    AsyncTaskMethodBuilder<T> builder;

    public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { builder = AsyncTaskMethodBuilder<T>.Create() };

    public UniTask<T> Task => new UniTask<T>(builder.Task);

    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);

    public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);

    public void SetResult(T result) => builder.SetResult(result);

    public void SetException(Exception exception) => builder.SetException(exception);

    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}
