// Stand-in for the engine's value types and helpers (Vector2, Vector3, Rect, Color, Mathf, Random).
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0.0f);
        }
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

        public static Vector3 zero
        {
            get { return new Vector3(0.0f, 0.0f, 0.0f); }
        }

        public float magnitude
        {
            get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                // Only an exact zero length gives zero here, unlike Unity, which also returns zero
                // for vectors shorter than a very small epsilon.
                return length > 0.0f ? this * (1.0f / length) : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// This stub has no alpha channel, unlike Unity's Color, which carries r, g, b and a.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color yellow
        {
            get { return new Color(1.0f, 0.92f, 0.016f); }
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return System.Math.Min(a, b);
        }
    }

    public static class Random
    {
        static System.Random m_random = new System.Random();

        /// <summary>
        /// A whole number from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return m_random.Next(min, max);
        }
    }
}
