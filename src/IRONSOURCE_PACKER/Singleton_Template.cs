// The ad wrapper's singleton base, as the game names it in its own namespace: it is
// Simple_Utility_Template's, so both give the same Instance.
namespace IRONSOURCE_PACKER
{
    public class Singleton_Template<T> : Simple_Utility_Template.Singleton_Template<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
