// Stand-in for Gamelogic Extensions' GLRandom (declared in Gamelogic.Extensions; the Gamelogic namespace is only imported): Range draws from UnityEngine.Random, the int form excluding max.
namespace Gamelogic
{
    internal static class NamespaceMarker { }
}

namespace Gamelogic.Extensions
{
    public static class GLRandom
    {
        public static int Range(int min, int max) { return UnityEngine.Random.Range(min, max); }
        public static float Range(float min, float max) { return UnityEngine.Random.Range(min, max); }
    }
}
