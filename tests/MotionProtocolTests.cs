/*
 * Checks MotionProtocol's two-way map between protocol names and display names, indexed in the
 * order they were added, and the answers it gives for names or indexes it lacks.
 */
using Lornevia.ShipAndEnvironmentData.Motion;
using Xunit;

public class MotionProtocolTests
{
	[Fact]
	public void AnswersBothWaysAndMissesGiveMinusOneOrEmpty()
	{
		MotionProtocol map = new MotionProtocol();
		map.AddProtocol("Ascii", "Sounder / TSS1");
		map.AddProtocol("EM3000", "Lornevia EM3000");

		// EM3000 was added second, so its index is 1 in both directions.
		Assert.Equal(1, map.GetIndexFromProtocolName("EM3000"));
		Assert.Equal(1, map.GetIndexFromDisplayName("Lornevia EM3000"));
		Assert.Equal("EM3000", map.GetProtocolName(1));
		Assert.Equal("EM3000", map.GetProtocolName("Lornevia EM3000"));
		Assert.Equal("Sounder / TSS1", map.GetDisplayName(0));
		Assert.Equal("Sounder / TSS1", map.GetDisplayName("Ascii"));

		// A miss gives -1 for an index and "" for a name. A display name is not a protocol name,
		// null and "" match nothing, 2 is past both entries, and "em3000" shows that matching is
		// case sensitive.
		Assert.Equal(-1, map.GetIndexFromProtocolName("Lornevia EM3000"));
		Assert.Equal(-1, map.GetIndexFromProtocolName(null));
		Assert.Equal(-1, map.GetIndexFromDisplayName(""));
		Assert.Equal("", map.GetProtocolName(-1));
		Assert.Equal("", map.GetProtocolName(2));
		Assert.Equal("", map.GetProtocolName("EM3000"));
		Assert.Equal("", map.GetDisplayName(2));
		Assert.Equal("", map.GetDisplayName("em3000"));
	}
}
