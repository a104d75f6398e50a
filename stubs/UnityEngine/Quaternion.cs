// Stand-in for UnityEngine's Quaternion (Unity is not here): plain rotation math, Unity's conventions
// (left-handed, degrees, Euler order: z, then x, then y).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stores a rotation as x, y, z, w and builds it from an angle and axis, from Euler angles
    /// composed as y·x·z, or from a 3x3 matrix. LookRotation and FromToRotation make that matrix
    /// and turn it back through FromMatrix, which renormalizes the result. The * operators compose
    /// rotations and turn vectors, and eulerAngles goes the other way by reading the matrix form.
    /// Slerp and Lerp clamp t and call their unclamped forms, which flip the sign of b when the dot
    /// product is negative so the blend takes the short way round.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            Vector3 r;
            r.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            r.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
            r.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
            return r;
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < Vector3.kEpsilon) return identity;
            axis /= mag;
            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Rotation by z degrees around z, then x around x, then y around y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return EulerRad(x * Mathf.Deg2Rad, y * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        static Quaternion EulerRad(float x, float y, float z)
        {
            float cx = (float)Math.Cos(x * 0.5f), sx = (float)Math.Sin(x * 0.5f);
            float cy = (float)Math.Cos(y * 0.5f), sy = (float)Math.Sin(y * 0.5f);
            float cz = (float)Math.Cos(z * 0.5f), sz = (float)Math.Sin(z * 0.5f);
            Quaternion qx = new Quaternion(sx, 0f, 0f, cx);
            Quaternion qy = new Quaternion(0f, sy, 0f, cy);
            Quaternion qz = new Quaternion(0f, 0f, sz, cz);
            return (qy * qx) * qz;
        }

        // Euler angles in degrees, each in 0..360.
        public Vector3 eulerAngles
        {
            get { return ToEulerDegrees(this); }
            set { this = Euler(value); }
        }

        static Vector3 ToEulerDegrees(Quaternion q)
        {
            float[,] m = ToMatrix(q);
            Vector3 v;
            if (m[1, 2] < 0.999f)
            {
                if (m[1, 2] > -0.999f)
                {
                    v.x = (float)Math.Asin(-m[1, 2]);
                    v.y = (float)Math.Atan2(m[0, 2], m[2, 2]);
                    v.z = (float)Math.Atan2(m[1, 0], m[1, 1]);
                }
                else
                {
                    v.x = (float)Math.PI * 0.5f;
                    v.y = (float)Math.Atan2(m[0, 1], m[0, 0]);
                    v.z = 0f;
                }
            }
            else
            {
                v.x = -(float)Math.PI * 0.5f;
                v.y = (float)Math.Atan2(-m[0, 1], m[0, 0]);
                v.z = 0f;
            }
            v.x = MakePositive(v.x);
            v.y = MakePositive(v.y);
            v.z = MakePositive(v.z);
            return v * Mathf.Rad2Deg;
        }

        static float MakePositive(float rad)
        {
            const float twoPi = (float)(Math.PI * 2.0);
            if (rad < -0.0001f) rad += twoPi;
            else if (rad > twoPi - 0.0001f) rad -= twoPi;
            return rad;
        }

        // Rotation matrix, m[row, col], acting on column vectors.
        static float[,] ToMatrix(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            float[,] m = new float[3, 3];
            m[0, 0] = 1f - (yy + zz); m[0, 1] = xy - wz; m[0, 2] = xz + wy;
            m[1, 0] = xy + wz; m[1, 1] = 1f - (xx + zz); m[1, 2] = yz - wx;
            m[2, 0] = xz - wy; m[2, 1] = yz + wx; m[2, 2] = 1f - (xx + yy);
            return m;
        }

        static Quaternion FromMatrix(float[,] m)
        {
            Quaternion q = new Quaternion();
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0f)
            {
                float root = (float)Math.Sqrt(trace + 1f);
                q.w = 0.5f * root;
                root = 0.5f / root;
                q.x = (m[2, 1] - m[1, 2]) * root;
                q.y = (m[0, 2] - m[2, 0]) * root;
                q.z = (m[1, 0] - m[0, 1]) * root;
            }
            else
            {
                int[] next = { 1, 2, 0 };
                int i = 0;
                if (m[1, 1] > m[0, 0]) i = 1;
                if (m[2, 2] > m[i, i]) i = 2;
                int j = next[i];
                int k = next[j];
                float root = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
                float[] v = new float[3];
                v[i] = 0.5f * root;
                root = 0.5f / root;
                q.w = (m[k, j] - m[j, k]) * root;
                v[j] = (m[j, i] + m[i, j]) * root;
                v[k] = (m[k, i] + m[i, k]) * root;
                q.x = v[0]; q.y = v[1]; q.z = v[2];
            }
            return Normalize(q);
        }

        // Shortest-arc rotation that turns fromDirection onto toDirection.
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = fromDirection.normalized;
            Vector3 to = toDirection.normalized;
            if (from == Vector3.zero || to == Vector3.zero) return identity;
            return FromMatrix(FromToMatrix(from, to));
        }

        // Moller-Hughes "efficiently building a matrix to rotate one vector to another" (unit vectors).
        static float[,] FromToMatrix(Vector3 from, Vector3 to)
        {
            float[,] m = new float[3, 3];
            Vector3 v = Vector3.Cross(from, to);
            float e = Vector3.Dot(from, to);
            float f = Math.Abs(e);
            if (f > 1f - 0.000001f)
            {
                Vector3 ax = new Vector3(Math.Abs(from.x), Math.Abs(from.y), Math.Abs(from.z));
                Vector3 xAxis;
                if (ax.x < ax.y)
                    xAxis = ax.x < ax.z ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 0f, 1f);
                else
                    xAxis = ax.y < ax.z ? new Vector3(0f, 1f, 0f) : new Vector3(0f, 0f, 1f);
                Vector3 u = xAxis - from;
                Vector3 w = xAxis - to;
                float c1 = 2f / Vector3.Dot(u, u);
                float c2 = 2f / Vector3.Dot(w, w);
                float c3 = c1 * c2 * Vector3.Dot(u, w);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        m[i, j] = -c1 * u[i] * u[j] - c2 * w[i] * w[j] + c3 * w[i] * u[j];
                    m[i, i] += 1f;
                }
            }
            else
            {
                float h = 1f / (1f + e);
                float hvx = h * v.x, hvz = h * v.z;
                float hvxy = hvx * v.y, hvxz = hvx * v.z, hvyz = hvz * v.y;
                m[0, 0] = e + hvx * v.x; m[0, 1] = hvxy - v.z; m[0, 2] = hvxz + v.y;
                m[1, 0] = hvxy + v.z; m[1, 1] = e + h * v.y * v.y; m[1, 2] = hvyz - v.x;
                m[2, 0] = hvxz - v.y; m[2, 1] = hvyz + v.x; m[2, 2] = e + hvz * v.z;
            }
            return m;
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        // Rotation whose z axis points along forward and whose y axis leans toward upwards.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            if (mag < Vector3.kEpsilon)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 zAxis = forward / mag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xMag = xAxis.magnitude;
            if (xMag < Vector3.kEpsilon)
            {
                // forward and upwards are parallel: turn the z axis onto forward by the shortest arc.
                return FromMatrix(FromToMatrix(Vector3.forward, zAxis));
            }
            xAxis /= xMag;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            float[,] m = new float[3, 3];
            m[0, 0] = xAxis.x; m[0, 1] = yAxis.x; m[0, 2] = zAxis.x;
            m[1, 0] = xAxis.y; m[1, 1] = yAxis.y; m[1, 2] = zAxis.y;
            m[2, 0] = xAxis.z; m[2, 1] = yAxis.z; m[2, 2] = zAxis.z;
            return FromMatrix(m);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

        // Takes the short way round; falls back to normalized lerp for close rotations.
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            if (dot < 0f)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            if (dot < 0.95f)
            {
                double angle = Math.Acos(dot);
                double sinDiv = 1.0 / Math.Sin(angle);
                float sinT = (float)(Math.Sin(angle * t) * sinDiv);
                float sinOmt = (float)(Math.Sin(angle * (1.0 - t)) * sinDiv);
                return new Quaternion(a.x * sinOmt + b.x * sinT, a.y * sinOmt + b.y * sinT,
                    a.z * sinOmt + b.z * sinT, a.w * sinOmt + b.w * sinT);
            }
            return LerpUnclamped(a, b, t);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

        // Normalized linear interpolation along the short way.
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            Quaternion r;
            if (Dot(a, b) < 0f)
                r = new Quaternion(a.x + t * (-b.x - a.x), a.y + t * (-b.y - a.y), a.z + t * (-b.z - a.z), a.w + t * (-b.w - a.w));
            else
                r = new Quaternion(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z), a.w + t * (b.w - a.w));
            return Normalize(r);
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        /// <summary>
        /// Equals compares each component exactly, as Unity's does, but this stub defines no ==
        /// operator. Unity's == counts two rotations as equal when their dot product is within a
        /// small tolerance of 1.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString("F1"); }

        public string ToString(string format)
        {
            return "(" + MathFormat.F(x, format) + ", " + MathFormat.F(y, format) + ", "
                + MathFormat.F(z, format) + ", " + MathFormat.F(w, format) + ")";
        }
    }
}
