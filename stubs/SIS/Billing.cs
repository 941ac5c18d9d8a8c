// Stand-in for the store's billing service behind SIS: no store here, so every payment is refused unless a test sets TestPays (visible to the tests' assembly alone).
namespace SIS
{
    public static class Billing
    {
        internal static bool TestPays;

        static Billing() { UnityEngine.Host.OnReset += () => TestPays = false; }
        internal static bool Pay(string productId) { return TestPays; }
    }
}
