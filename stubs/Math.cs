// Stand-in for the Unity engine: Quaternion (on System.Numerics), Mathf, Bounds and Random.
using System;
using N = System.Numerics;

namespace UnityEngine {
    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        private N.Quaternion Num => new N.Quaternion(x, y, z, w);
        private static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        /// <summary>Unity's order: z, then x, then y, which is System.Numerics' roll, pitch, yaw.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            From(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
            var f = forward.normalized;
            // A zero direction gives identity silently here; Unity also returns identity but logs
            // that the viewing vector is zero.
            if (f == Vector3.zero) {
                return identity;
            }
            var r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero) {
                return FromToRotation(Vector3.forward, f);
            }
            var u = Vector3.Cross(f, r);
            return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
                r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        internal static Quaternion FromToRotation(Vector3 from, Vector3 to) {
            var a = from.normalized;
            var b = to.normalized;
            if (a == Vector3.zero || b == Vector3.zero) {
                return identity;
            }
            var axis = Vector3.Cross(a, b);
            var dot = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
            if (axis.magnitude < 1e-6f) {
                if (dot > 0) {
                    return identity;
                }
                axis = Vector3.Cross(a, Mathf.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
            }
            var n = axis.normalized;
            return From(N.Quaternion.CreateFromAxisAngle(new N.Vector3(n.x, n.y, n.z), MathF.Acos(dot)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
            From(N.Quaternion.Lerp(a.Num, b.Num, Mathf.Clamp01(t)));

        internal static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Num));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Num * b.Num);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Num);
            return new Vector3(r.X, r.Y, r.Z);
        }

        public static bool operator ==(Quaternion a, Quaternion b) =>
            MathF.Abs(N.Quaternion.Dot(a.Num, b.Num)) > 1f - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public override bool Equals(object other) => other is Quaternion q && this == q;
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    }

    public static class Mathf {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Abs(float f) => MathF.Abs(f);
        public static float Asin(float f) => MathF.Asin(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float PingPong(float t, float length) {
            t = t - MathF.Floor(t / (length * 2f)) * length * 2f;
            return length - MathF.Abs(t - length);
        }
    }

    public struct Bounds {
        private Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so the result never reaches maxInclusive here, unlike Unity's
        /// float Range, which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }
}
