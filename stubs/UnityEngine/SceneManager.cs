// Stand-in for the Unity engine's scenes (not Unity's code): the host registers the code that builds a scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

    static int active;

    static int? pending;

    /// <summary>The host registers the code that builds a scene (what the scene file holds) under its build index.</summary>
    public static void AddScene(int buildIndex, Action build)
    {
        scenes[buildIndex] = build;
    }

    /// <summary>Loads at the end of the frame: the scene's objects are destroyed and the scene is built again.</summary>
    public static void LoadScene(int sceneBuildIndex)
    {
        pending = sceneBuildIndex;
    }

    public static Scene GetActiveScene()
    {
        return new Scene { buildIndex = active };
    }

    internal static void LoadPending()
    {
        if (pending is int index)
        {
            pending = null;
            active = index;
            // An index that was never registered throws here; Unity only logs an error.
            Engine.Load(scenes[index]);
        }
    }
}
