// Stand-in for the Unity engine (not Unity's code): the engine's shared random number source.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        // 0..1, both ends included.
        public static float value
        {
            get
            {
                lock (Source)
                    return Source.Next(0, 0x1000001) / (float)0x1000000;
            }
        }

        // min..max, both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // min..max-1; for max < min the result lies in max+1..min.
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            lock (Source)
            {
                if (min < max)
                    return Source.Next(min, max);
                return max + 1 + Source.Next(0, min - max);
            }
        }

        // A point inside (or on) the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (Vector3.SqrMagnitude(p) <= 1f)
                        return p;
                }
            }
        }
    }
}
