// Stand-in for the namespace of ExcelDataReader 2.x (no registry serves it): the game imports
// Excel but uses none of its types, so the namespace only needs to exist.
namespace Excel
{
	internal static class NamespaceAnchor { }
}
