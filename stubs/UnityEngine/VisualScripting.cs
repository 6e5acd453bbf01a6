// Stand-in for the Visual Scripting package (Unity.VisualScripting): three scripts only import the
// namespace and use nothing from it, so it holds one internal marker so that the namespace exists.
// Not the package's code.
namespace Unity.VisualScripting
{
    internal static class NamespaceMarker { }
}
