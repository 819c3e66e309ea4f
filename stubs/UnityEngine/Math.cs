// Stand-in for the Unity engine: the value types and math helpers that src/ uses.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public void Normalize()
        {
            float length = (float)System.Math.Sqrt(x * x + y * y);
            if (length > 1e-5f)
            {
                x /= length;
                y /= length;
            }
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        /// <summary>Equal within Unity's tolerance: a squared distance under 1e-10.</summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        /// <summary>
        /// Unity prints all three components; this leaves out z.
        /// </summary>
        public override string ToString() => "(" + x + ", " + y + ")";
    }

    /// <summary>Keeps the Euler angles that it was made from.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Angles are kept as given, so a negative angle stays negative; Unity's eulerAngles reads
        /// back between 0 and 360.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
        public static int Abs(int value) => System.Math.Abs(value);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at the engine step, where Unity's deltaTime is the measured time of the
        /// last frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
    }
}
