// Stand-in for Unity.Mathematics' math functions that the scripts call.
namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => System.Math.Abs(x);
        public static float lerp(float x, float y, float s) => x + s * (y - x);
    }
}
