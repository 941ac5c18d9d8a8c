// Stand-in for Unity Analytics (UnityEngine.Analytics): the namespace is only imported.
namespace UnityEngine.Analytics
{
    internal static class NamespaceMarker { }
}
