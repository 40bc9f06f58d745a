using Xunit;

public class TableManifestTests
{
	[Fact]
	public void ContentUnitWithSameNameIsKeptUnlessReplaceIsAllowed()
	{
		DataContent content = new DataContent();
		content.AddContentUnit(new DataContent.ContentsUnit("Item", "h1", 10));
		content.AddContentUnit(new DataContent.ContentsUnit("Shop", "h2", 20));

		content.AddContentUnit(new DataContent.ContentsUnit("Item", "h3", 30));
		Assert.Equal("h1", content.GetContentUnit("Item").strHash);

		content.AddContentUnit(new DataContent.ContentsUnit("Item", "h3", 30), true);
		Assert.Equal("h3", content.GetContentUnit("Item").strHash);
		Assert.Equal(new[] { "Shop", "Item" }, content.GetContentUnitNamesToArray());
		Assert.Null(content.GetContentUnit("Missing"));
	}
}
