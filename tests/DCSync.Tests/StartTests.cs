using Xunit;

namespace DCSync.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramOpensMainWindowWithCaption()
        {
            // The using block disposes the host even when the assertion fails.
            using (var host = new ProgramHost())
                Assert.Equal("DC Sync", host.Probe.Caption());
        }
    }
}
