// Stand-in for the Unity engine's maths types (Vector2, Vector3, Quaternion, Color, Mathf,
// Random); vector and rotation maths is handed on to System.Numerics.
using N = System.Numerics;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 a, float d) {
            return new Vector2(a.x * d, a.y * d);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {
        }

        internal N.Vector3 numerics { get { return new N.Vector3(x, y, z); } }

        public static Vector3 zero { get { return new Vector3(); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return numerics.Length(); } }

        public void Normalize() {
            float m = magnitude;
            this = m > 1e-5f ? this / m : zero;
        }

        public static float Distance(Vector3 a, Vector3 b) {
            return N.Vector3.Distance(a.numerics, b.numerics);
        }

        /// <summary>A zero normal leaves the vector as it is.</summary>
        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) {
            float sqrMag = Dot(planeNormal, planeNormal);
            return sqrMag < 1e-12f ? vector : vector - planeNormal * (Dot(vector, planeNormal) / sqrMag);
        }

        internal static float Dot(Vector3 a, Vector3 b) {
            return N.Vector3.Dot(a.numerics, b.numerics);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.numerics + b.numerics);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.numerics - b.numerics);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.numerics * d);
        }

        public static Vector3 operator /(Vector3 a, float d) {
            return new Vector3(a.numerics / d);
        }
    }

    public struct Quaternion {
        N.Quaternion q;

        Quaternion(N.Quaternion q) {
            this.q = q;
        }

        public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

        /// <summary>Degrees about z, then x, then y, as in the engine.</summary>
        public static Quaternion Euler(Vector3 euler) {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));
        }

        internal static Quaternion Inverse(Quaternion rotation) {
            return new Quaternion(N.Quaternion.Inverse(rotation.q));
        }

        /// <summary>Faces the direction with the world's up kept up.</summary>
        internal static Quaternion LookRotation(Vector3 f) {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(Mathf.Atan2(f.x, f.z), -Mathf.Atan2(f.y, Mathf.Sqrt(f.x * f.x + f.z * f.z)), 0));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(a.q * b.q);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 v) {
            return new Vector3(N.Vector3.Transform(v.numerics, rotation.q));
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(System.Math.PI / 180);

        public static float Clamp(float value, float min, float max) {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value) {
            return Clamp(value, 0, 1);
        }

        public static float Abs(float f) {
            return System.Math.Abs(f);
        }

        public static float Max(float a, float b) {
            return System.Math.Max(a, b);
        }

        public static float Sqrt(float f) {
            return System.MathF.Sqrt(f);
        }

        public static float Atan2(float y, float x) {
            return System.MathF.Atan2(y, x);
        }

        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Clamp01(t);
        }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        /// <summary>Both ends may come.</summary>
        public static float Range(float min, float max) {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>The maximum never comes.</summary>
        public static int Range(int min, int max) {
            return max > min ? random.Next(min, max) : min;
        }
    }
}
