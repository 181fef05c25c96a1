// Stand-in for Unity's Screen (UnityEngine): a fixed 1280x720 landscape display.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
