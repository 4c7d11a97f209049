using Xunit;

namespace Game.Tests
{
	public class BuildTests
	{
		[Fact]
		public void VersionIsSet() { Assert.Equal("2.0.15T", new Versions().Ver); }
	}
}
