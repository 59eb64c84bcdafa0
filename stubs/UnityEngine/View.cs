// Stand-in for the Unity engine (not Unity's code): input, camera, renderer, animator, gizmos, the attributes
// and enums the game names. Nothing is drawn: a renderer, material or animator keeps the values it is given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Input
{
    static readonly bool[] held = new bool[3];

    static readonly bool[] pressed = new bool[3];

    static readonly bool[] released = new bool[3];

    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

    /// <summary>The pointer, in screen units (here world units from the camera); the host sets it.</summary>
    public static Vector3 mousePosition { get; set; }

    public static bool GetMouseButton(int button) => held[button];

    public static bool GetMouseButtonDown(int button) => pressed[button];

    public static bool GetMouseButtonUp(int button) => released[button];

    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

    /// <summary>The host presses or releases a mouse button; Down or Up holds for the next frame.</summary>
    public static void SetMouseButton(int button, bool down)
    {
        if (held[button] != down)
        {
            held[button] = down;
            (down ? pressed : released)[button] = true;
        }
    }

    /// <summary>The host presses a key for the next frame.</summary>
    public static void PressKey(KeyCode key)
    {
        keys.Add(key);
    }

    internal static void EndFrame()
    {
        Array.Clear(pressed);
        Array.Clear(released);
        keys.Clear();
    }
}

public class Camera : Behaviour
{
    public static Camera main => Engine.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
        .Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null && camera.enabled);

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        return new Vector3(transform.position.x + position.x, transform.position.y + position.y, position.z);
    }
}

public class Material
{
    readonly Dictionary<string, float> floats = new Dictionary<string, float>();

    public void SetFloat(string name, float value)
    {
        floats[name] = value;
    }

    public float GetFloat(string name)
    {
        return floats.TryGetValue(name, out var value) ? value : 0;
    }
}

public class Renderer : Component
{
    public bool enabled = true;

    public Material material { get; } = new Material();
}

public class Animator : Behaviour
{
    readonly Dictionary<string, float> floats = new Dictionary<string, float>();

    public string lastTrigger { get; private set; }

    public void SetTrigger(string name)
    {
        lastTrigger = name;
    }

    public void SetFloat(string name, float value)
    {
        floats[name] = value;
    }

    public float GetFloat(string name)
    {
        return floats.TryGetValue(name, out var value) ? value : 0;
    }
}

/// <summary>Editor drawing: nothing is drawn.</summary>
public static class Gizmos
{
    public static Color color { get; set; }

    public static void DrawWireSphere(Vector3 center, float radius)
    {
    }

    public static void DrawWireCube(Vector3 center, Vector3 size)
    {
    }
}

public enum KeyCode
{
    None,
    Escape,
}

[Flags]
public enum HideFlags
{
    None = 0,
    HideInInspector = 2,
}

public enum SendMessageOptions
{
    RequireReceiver,
    DontRequireReceiver,
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SpaceAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent)
    {
    }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class CreateAssetMenuAttribute : Attribute
{
    public string menuName { get; set; }

    public string fileName { get; set; }
}
