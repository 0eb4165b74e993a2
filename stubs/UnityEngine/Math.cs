// A stand-in for the Unity engine: vectors, colours, Mathf and a seeded Random.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float X, float Y)
        {
            x = X;
            y = Y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 Lerp(Vector2 A, Vector2 B, float T)
        {
            T = Mathf.Clamp01(T);
            return new Vector2(A.x + (B.x - A.x) * T, A.y + (B.y - A.y) * T);
        }

        public static Vector2 operator +(Vector2 A, Vector2 B) { return new Vector2(A.x + B.x, A.y + B.y); }
        public static Vector2 operator -(Vector2 A, Vector2 B) { return new Vector2(A.x - B.x, A.y - B.y); }
        public static Vector2 operator *(Vector2 A, float D) { return new Vector2(A.x * D, A.y * D); }
        public static implicit operator Vector3(Vector2 V) { return new Vector3(V.x, V.y, 0f); }
        public static implicit operator Vector2(Vector3 V) { return new Vector2(V.x, V.y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float X, float Y, float Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 Lerp(Vector3 A, Vector3 B, float T)
        {
            T = Mathf.Clamp01(T);
            return new Vector3(A.x + (B.x - A.x) * T, A.y + (B.y - A.y) * T, A.z + (B.z - A.z) * T);
        }

        public static Vector3 operator +(Vector3 A, Vector3 B) { return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
        public static Vector3 operator -(Vector3 A, Vector3 B) { return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
    }

    /// <summary>
    /// This Color holds no alpha component, unlike Unity's Color, whose three-argument constructor
    /// sets alpha to 1.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float R, float G, float B)
        {
            r = R;
            g = G;
            b = B;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)System.Math.PI / 180f;

        public static float Abs(float Value) { return System.Math.Abs(Value); }
        public static int Abs(int Value) { return System.Math.Abs(Value); }
        public static float Sin(float Value) { return (float)System.Math.Sin(Value); }
        public static float Cos(float Value) { return (float)System.Math.Cos(Value); }

        // Rounds halves to the even number, as Unity does.
        public static float Round(float Value) { return (float)System.Math.Round(Value); }

        internal static float Clamp01(float Value)
        {
            return Value < 0f ? 0f : (Value > 1f ? 1f : Value);
        }
    }

    public static class Random
    {
        static System.Random Generator = new System.Random(0);
        static int Seed;

        /// <summary>
        /// A seed yields System.Random's sequence, not the numbers Unity's own generator gives for
        /// the same seed.
        /// </summary>
        public static int seed
        {
            get { return Seed; }
            set
            {
                Seed = value;
                Generator = new System.Random(value);
            }
        }

        /// <summary>
        /// The maximum is left out.
        /// </summary>
        public static int Range(int Min, int Max)
        {
            return Max <= Min ? Min : Generator.Next(Min, Max);
        }

        /// <summary>
        /// Max itself never comes back, since NextDouble stays below 1, whereas Unity's float Range
        /// includes the maximum.
        /// </summary>
        public static float Range(float Min, float Max)
        {
            return Min + (Max - Min) * (float)Generator.NextDouble();
        }
    }
}
