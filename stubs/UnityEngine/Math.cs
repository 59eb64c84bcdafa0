// Stand-in for the Unity engine's value types (not Unity's code): vectors, rotations, Mathf, Random, Color.
// System.Numerics does the rotation maths.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x;

    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public float sqrMagnitude => x * x + y * y;

    public float magnitude => MathF.Sqrt(sqrMagnitude);

    public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : new Vector2(0, 0);

    public static float Distance(Vector2 a, Vector2 b)
    {
        return (a - b).magnitude;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public struct Vector3
{
    public float x;

    public float y;

    public float z;

    public Vector3(float x, float y, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);

    public static Vector3 up => new Vector3(0, 1, 0);

    public static Vector3 forward => new Vector3(0, 0, 1);

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static float Distance(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude;
    }

    public static float Angle(Vector3 from, Vector3 to)
    {
        float lengths = from.magnitude * to.magnitude;
        if (lengths < 1e-15f)
        {
            return 0;
        }
        float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / lengths;
        return MathF.Acos(Mathf.Clamp(cos, -1, 1)) * 180 / MathF.PI;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);

    internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

    /// <summary>
    /// Prints only x and y with two decimals, whereas Unity's Vector3 text includes z as well.
    /// </summary>
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public struct Quaternion
{
    Numerics.Quaternion q;

    Quaternion(Numerics.Quaternion q)
    {
        this.q = q;
    }

    public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

    /// <summary>Rotates z degrees about z, then x about x, then y about y, as the engine does.</summary>
    public static Quaternion Euler(float x, float y, float z)
    {
        const float toRadians = MathF.PI / 180;
        return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians));
    }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        return new Quaternion(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis.ToNumerics()), angle * MathF.PI / 180));
    }

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
        var from = Numerics.Vector3.Normalize(fromDirection.ToNumerics());
        var to = Numerics.Vector3.Normalize(toDirection.ToNumerics());
        float cos = Numerics.Vector3.Dot(from, to);
        if (cos > 0.99999f)
        {
            return identity;
        }
        var axis = Numerics.Vector3.Cross(from, to);
        if (axis.Length() < 1e-5f)
        {
            // Opposite directions: turn about z where it is perpendicular, as a 2D game wants.
            axis = MathF.Abs(from.Z) < 0.9f ? Numerics.Vector3.UnitZ : Numerics.Vector3.UnitX;
        }
        return new Quaternion(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis), MathF.Acos(Math.Clamp(cos, -1, 1))));
    }

    public static Quaternion Inverse(Quaternion rotation)
    {
        return new Quaternion(Numerics.Quaternion.Inverse(rotation.q));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

    public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(Numerics.Vector3.Transform(point.ToNumerics(), rotation.q));
}

public static class Mathf
{
    public static float Clamp01(float value) => Clamp(value, 0, 1);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static float Abs(float f) => MathF.Abs(f);

    public static float Max(float a, float b) => a > b ? a : b;

    public static float Sign(float f) => f >= 0 ? 1 : -1;

    public static float Sqrt(float f) => MathF.Sqrt(f);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed)
    {
        random = new System.Random(seed);
    }

    /// <summary>
    /// NextDouble stays below 1, whereas Unity's Random.value can also return 1; the same seed also
    /// gives a different sequence from Unity's generator.
    /// </summary>
    public static float value => (float)random.NextDouble();

    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + value * (maxInclusive - minInclusive);
    }
}

public struct Color
{
    public float r;

    public float g;

    public float b;

    public float a;

    public static Color blue => new Color { b = 1, a = 1 };
}
