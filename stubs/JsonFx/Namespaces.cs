// Stand-in for the JsonFx library (no registry serves it): the game imports JsonFx.Json and
// JsonFx.Serialization but uses none of their types, so the namespaces only need to exist.
namespace JsonFx.Json
{
	internal static class NamespaceAnchor { }
}

namespace JsonFx.Serialization
{
	internal static class NamespaceAnchor { }
}
