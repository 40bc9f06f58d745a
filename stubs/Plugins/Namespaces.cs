// Stand-in for the camera plug-in's namespace Com.LuisPedroFonseca.ProCamera2D and the sample
// namespace InfiniteLoopScrollviewSample: the game imports them but uses none of their types, so
// the namespaces only need to exist.
namespace Com.LuisPedroFonseca.ProCamera2D
{
	internal static class NamespaceAnchor { }
}

namespace InfiniteLoopScrollviewSample
{
	internal static class NamespaceAnchor { }
}
