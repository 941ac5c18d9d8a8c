// Stand-in for DigitalRuby's Fingers gestures (DigitalRubyShared): the namespace is only imported.
namespace DigitalRubyShared
{
    internal static class NamespaceMarker { }
}
