// Stand-in for the plural Checksums namespace of SharpZipLib 0.86 (the served 1.x names it
// Checksum): the game imports it but uses none of its types, so it only needs to exist.
namespace ICSharpCode.SharpZipLib.Checksums
{
	internal static class NamespaceAnchor { }
}
