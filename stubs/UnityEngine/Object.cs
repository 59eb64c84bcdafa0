// Stand-in for the Unity engine (not Unity's code): objects, game objects, components and transforms,
// with the lifecycle messages, look-ups, SendMessage, Instantiate and Destroy that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class Object
{
    static int nextId;

    internal readonly int id = ++nextId;

    internal bool destroyed;

    public virtual string name { get; set; }

    public HideFlags hideFlags;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed;
        bool bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public static implicit operator bool(Object o)
    {
        return o != null;
    }

    public override bool Equals(object other)
    {
        return ReferenceEquals(this, other);
    }

    public override int GetHashCode()
    {
        return id;
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        var source = original as GameObject ?? ((Component)(Object)original).gameObject;
        var map = new Dictionary<Object, Object>();
        var copy = Clone(source, parent, map);
        copy.name = source.name + "(Clone)";
        foreach (var pair in map)
        {
            if (pair.Key is Component from && !(from is Transform))
            {
                Serialization.Copy(from, pair.Value, map);
            }
        }
        foreach (GameObject go in map.Values.OfType<GameObject>())
        {
            Engine.objects.Add(go);
        }
        Engine.Activate(copy);
        return (T)map[original];
    }

    static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
        go.active = source.active;
        map[source] = go;
        map[source.transform] = go.transform;
        go.transform.localPosition = source.transform.localPosition;
        go.transform.localRotation = source.transform.localRotation;
        go.transform.SetParent(parent);
        foreach (var component in source.components.Skip(1))
        {
            map[component] = go.Add(component.GetType(), false);
        }
        foreach (var child in source.transform.children)
        {
            Clone(child.gameObject, go.transform, map);
        }
        return go;
    }

    /// <summary>The components of type T on the scene's active objects.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public static void Destroy(Object obj)
    {
        Destroy(obj, 0);
    }

    public static void Destroy(Object obj, float t)
    {
        if (obj)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();

    internal bool active = true;

    public string tag = "Untagged";

    public int layer;

    public Transform transform { get; }

    public GameObject(string name) : this(name, true)
    {
    }

    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        transform = new Transform();
        transform.gameObject = this;
        components.Add(transform);
        if (inScene)
        {
            Engine.objects.Add(this);
        }
    }

    /// <summary>The active object of the scene with this name, or with this path of names from the root.</summary>
    public static GameObject Find(string name)
    {
        return Engine.objects.FirstOrDefault(go => go.activeInHierarchy && (go.name == name || go.transform.path == name));
    }

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public bool CompareTag(string tag)
    {
        return this.tag == tag;
    }

    public void SetActive(bool value)
    {
        if (active == value)
        {
            return;
        }
        bool wasActive = activeInHierarchy;
        if (wasActive && !value)
        {
            Engine.Deactivate(this);
        }
        active = value;
        if (!wasActive && activeInHierarchy)
        {
            Engine.Activate(this);
        }
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)Add(typeof(T), true);
    }

    internal Component Add(Type type, bool fresh)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        if (fresh)
        {
            Serialization.Fill(component);
            Engine.Wake(component);
        }
        return component;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public bool TryGetComponent<T>(out T component)
    {
        component = GetComponent<T>();
        return component != null;
    }

    public T[] GetComponentsInChildren<T>()
    {
        return Tree().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public T GetComponentInChildren<T>()
    {
        return GetComponentsInChildren<T>().FirstOrDefault();
    }

    internal IEnumerable<GameObject> Tree()
    {
        return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree()));
    }

    public void SendMessage(string methodName, SendMessageOptions options)
    {
        Send(methodName, null, false, options);
    }

    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
        Send(methodName, value, true, options);
    }

    internal void Send(string methodName, object value, bool hasValue, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
    {
        bool received = false;
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
        {
            received |= Engine.Call(behaviour, methodName, value, hasValue);
        }
        if (!received && options == SendMessageOptions.RequireReceiver)
        {
            // With RequireReceiver and no receiver, this prints a plain line, whereas Unity logs
            // an error.
            Debug.Log($"SendMessage {methodName} has no receiver on {name}");
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public Transform transform => gameObject.transform;

    public string tag => gameObject.tag;

    public bool CompareTag(string tag)
    {
        return gameObject.CompareTag(tag);
    }

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }

    public bool TryGetComponent<T>(out T component)
    {
        return gameObject.TryGetComponent(out component);
    }

    public T GetComponentInChildren<T>()
    {
        return gameObject.GetComponentInChildren<T>();
    }

    public T[] GetComponentsInChildren<T>()
    {
        return gameObject.GetComponentsInChildren<T>();
    }

    public void SendMessage(string methodName, SendMessageOptions options)
    {
        gameObject.SendMessage(methodName, options);
    }

    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
        gameObject.SendMessage(methodName, value, options);
    }
}

public class Behaviour : Component
{
    [SerializeField]
    private bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value)
            {
                return;
            }
            m_Enabled = value;
            if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
            {
                Engine.Call(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;

    internal bool started;

    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        // The coroutine starts even when the game object is inactive, whereas Unity refuses to
        // start it there and logs an error.
        var coroutine = new Coroutine(routine);
        coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new()
    {
        return new T { name = typeof(T).Name };
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();

    Transform parentTransform;

    /// <summary>
    /// Transforms here have no scale, so world position is the parent's position plus the parent's
    /// rotation applied to the local offset; in Unity a parent's scale also stretches that offset.
    /// </summary>
    public Vector3 localPosition;

    public Quaternion localRotation = Quaternion.identity;

    /// <summary>The names from the root down to this object (for the host).</summary>
    public string path => parent == null ? name : parent.path + "/" + name;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            var worldPosition = position;
            var worldRotation = rotation;
            SetParent(value);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    internal void SetParent(Transform value)
    {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 up
    {
        get => rotation * Vector3.up;
        set => rotation = Quaternion.FromToRotation(Vector3.up, value);
    }

    public void Rotate(Vector3 axis, float angle)
    {
        localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    }

    public void Translate(Vector3 translation)
    {
        position += rotation * translation;
    }
}

// What the engine's serializer does for the game's fields: a fresh instance for each serialized field of a
// [Serializable] class or UnityEvent type, and on Instantiate a copy of the serialized fields, references
// into the copied object pointing into the copy.
static class Serialization
{
    static IEnumerable<FieldInfo> Fields(Type type)
    {
        for (; type != null && type != typeof(Object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && (field.Attributes & FieldAttributes.NotSerialized) == 0 && !field.IsInitOnly
                    && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    yield return field;
                }
            }
        }
    }

    static bool IsPlainClass(Type type)
    {
        return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
            && ((type.Attributes & TypeAttributes.Serializable) != 0 || typeof(UnityEventBase).IsAssignableFrom(type)) && type.GetConstructor(Type.EmptyTypes) != null;
    }

    internal static void Fill(object target)
    {
        foreach (var field in Fields(target.GetType()))
        {
            if (field.GetValue(target) == null && IsPlainClass(field.FieldType))
            {
                var value = Activator.CreateInstance(field.FieldType);
                Fill(value);
                field.SetValue(target, value);
            }
        }
    }

    internal static void Copy(object from, object to, Dictionary<Object, Object> map)
    {
        foreach (var field in Fields(from.GetType()))
        {
            var value = field.GetValue(from);
            if (value is Object reference)
            {
                value = map.TryGetValue(reference, out var mapped) ? mapped : reference;
            }
            else if (value != null && IsPlainClass(value.GetType()))
            {
                var copy = Activator.CreateInstance(value.GetType());
                Copy(value, copy, map);
                value = copy;
            }
            field.SetValue(to, value);
        }
    }
}
