using Xunit;
public class SmokeTests
{
	[Fact]
	public void Runs() { Assert.Equal(10, Galtarix.KSMS.mKsmsConfigFile.GetPingTimeOutInSecOrSetDefault(3) * 2); }
}
