// Stand-in for the Unity engine's maths: Vector2, Vector3, Quaternion, Mathf and Random, with
// Unity's conventions (left-handed, y up, z forward; Euler angles applied z, then x, then y).
// Unity can't run here; this plain replacement lets the game's scripts run under a small host.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);

    /// <summary>
    /// Any index other than 0 or 1 gives z here, where Unity's indexer throws for an index outside
    /// 0 to 2.
    /// </summary>
    internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
        new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    // Turns current's direction toward target's by at most maxRadiansDelta; its length moves
    // toward target's by at most maxMagnitudeDelta.
    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
    {
        float cm = current.magnitude, tm = target.magnitude;
        float m = cm + Math.Clamp(tm - cm, -maxMagnitudeDelta, maxMagnitudeDelta);
        if (cm < 1e-5f || tm < 1e-5f) return current; // no direction to turn
        Vector3 from = current / cm, to = target / tm;
        double angle = Math.Acos(Math.Clamp(Dot(from, to), -1f, 1f));
        if (angle <= maxRadiansDelta) return to * m;
        var axis = Cross(from, to);
        if (axis.sqrMagnitude < 1e-12f) axis = Cross(from, Math.Abs(from.y) < 0.9f ? up : right);
        var side = Cross(axis.normalized, from); // perpendicular to from, toward to
        var dir = from * (float)Math.Cos(maxRadiansDelta) + side * (float)Math.Sin(maxRadiansDelta);
        return dir.normalized * m;
    }

    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    static Quaternion Axis(float ax, float ay, float az, float degrees)
    {
        double half = degrees * Math.PI / 360, s = Math.Sin(half);
        return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(half));
    }

    // Unity's order: z first, then x, then y (rotation = Ry * Rx * Rz).
    public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    // Angles in [0, 360) that Euler turns back into this rotation.
    public Vector3 eulerAngles
    {
        get
        {
            double qx = x, qy = y, qz = z, qw = w;
            double m00 = 1 - 2 * (qy * qy + qz * qz), m01 = 2 * (qx * qy - qw * qz), m02 = 2 * (qx * qz + qw * qy);
            double m10 = 2 * (qx * qy + qw * qz), m11 = 1 - 2 * (qx * qx + qz * qz), m12 = 2 * (qy * qz - qw * qx);
            double m22 = 1 - 2 * (qx * qx + qy * qy);
            double sx = Math.Clamp(-m12, -1, 1), ax = Math.Asin(sx), ay, az;
            if (Math.Abs(sx) < 0.9999999)
            {
                ay = Math.Atan2(m02, m22);
                az = Math.Atan2(m10, m11);
            }
            else
            {
                ay = Math.Atan2(sx * m01, m00); // gimbal lock: all the turn in y
                az = 0;
            }
            return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
        }
    }

    static float Degrees(double radians)
    {
        float d = (float)(radians * 180 / Math.PI % 360);
        if (d < 0) d += 360;
        return d >= 360 ? 0 : d;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
        return new Vector3(
            v.x + q.w * tx + (q.y * tz - q.z * ty),
            v.y + q.w * ty + (q.z * tx - q.x * tz),
            v.z + q.w * tz + (q.x * ty - q.y * tx));
    }

    public static Quaternion Inverse(Quaternion q)
    {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    // Forward along the direction, with no roll (as Unity's with the world's up).
    public static Quaternion LookRotation(Vector3 forward)
    {
        var f = forward.normalized;
        // A zero direction gives identity silently here; Unity also logs that the look rotation
        // viewing vector is zero.
        if (f.sqrMagnitude < 0.5f) return identity;
        return Euler((float)(-Math.Asin(Math.Clamp(f.y, -1f, 1f)) * 180 / Math.PI), (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), 0);
    }
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;

    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Tan(float f) => (float)Math.Tan(f);
    public static float Round(float f) => (float)Math.Round(f); // halves to even, as Unity
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

// One System.Random inside; InitState reseeds it.
public static class Random
{
    static System.Random rng = new System.Random();

    /// <summary>
    /// A seed replays System.Random's sequence, which differs from what Unity's generator gives for
    /// the same seed, so seeded values won't match the game under Unity.
    /// </summary>
    public static void InitState(int seed) => rng = new System.Random(seed);

    // The maximum is left out.
    public static int Range(int minInclusive, int maxExclusive) => minInclusive < maxExclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;

    // The maximum is included.
    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (maxInclusive - minInclusive) * (float)(rng.Next(0x1000001) / (double)0x1000000);

    public static Vector3 insideUnitSphere
    {
        get
        {
            Vector3 v;
            do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            while (v.sqrMagnitude > 1f);
            return v;
        }
    }
}
