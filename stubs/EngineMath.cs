// Plain stand-in for the Unity engine's math types (vectors, quaternions, colours, Mathf, Random);
// not the real engine. Angles are in degrees and Euler angles follow Unity's order: z, then x, then y.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Each type keeps its values in plain float fields, and rotation work goes through
    /// System.Numerics. Quaternion wraps an N.Quaternion. Euler turns degrees into radians and
    /// builds the rotation with CreateFromYawPitchRoll. eulerAngles reads the angles back from the
    /// rotation matrix, uses a zero z near a pitch of plus or minus 90 degrees, and folds each
    /// angle into 0 to 360. Random keeps one shared System.Random, which InitState replaces with a
    /// seeded one so that later Range calls repeat.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        internal float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        internal Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        internal N.Vector3 ToNumerics() { return new N.Vector3(x, y, z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        internal N.Quaternion q;

        internal Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            const float rad = (float)(Math.PI / 180.0);
            // System.Numerics applies roll (z), then pitch (x), then yaw (y), as Unity does.
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
        }

        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.ToNumerics()), angle * (float)(Math.PI / 180.0)));
        }

        internal static Quaternion Inverse(Quaternion r) { return new Quaternion(N.Quaternion.Inverse(r.q)); }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp(t, 0f, 1f)));
        }

        public Vector3 eulerAngles
        {
            get
            {
                N.Matrix4x4 m = N.Matrix4x4.CreateFromQuaternion(q);
                // Numerics matrices are row-vector: element R[i][j] of the column form is M(j+1)(i+1).
                float r02 = m.M31, r22 = m.M33, r12 = m.M32, r10 = m.M12, r11 = m.M22, r00 = m.M11, r20 = m.M13;
                double x = Math.Asin(Math.Clamp(-r12, -1f, 1f));
                double y, z;
                if (Math.Abs(r12) < 0.99999f)
                {
                    y = Math.Atan2(r02, r22);
                    z = Math.Atan2(r10, r11);
                }
                else
                {
                    y = Math.Atan2(-r20, r00);
                    z = 0;
                }
                return new Vector3(Wrap(x), Wrap(y), Wrap(z));
            }
        }

        static float Wrap(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            return d >= 359.9999 ? 0f : (float)d;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(N.Quaternion.Multiply(a.q, b.q)); }
        public static Vector3 operator *(Quaternion r, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.ToNumerics(), r.q)); }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
    }

    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get { return collider.transform; } }
        internal Collider collider { get; set; }
        internal float distance { get; set; }
    }

    public struct Bounds
    {
        internal Vector3 center;
        public Vector3 size;

        internal Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        internal Vector3 min { get { return center - size * 0.5f; } }
        internal Vector3 max { get { return center + size * 0.5f; } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>Upper bound excluded; answers min when the range is empty.</summary>
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

        /// <summary>Both bounds included; the bounds may come in either order.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24));
        }
    }
}
