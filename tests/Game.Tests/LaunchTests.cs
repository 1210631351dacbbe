using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J01, the start: the built host (Host.dll beside the tests) run as the README's command runs
    /// it, in a child process since the SDK allows one init per process, with a fresh state folder.
    /// </summary>
    [Collection("Unity stand-in")]
    public class LaunchTests
    {
        private static (int exitCode, string output) RunHost(string state)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            start.ArgumentList.Add("--state");
            start.ArgumentList.Add(state);
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(300000), "the host did not exit");
                return (process.ExitCode, output + error.Result);
            }
        }

        [Fact]
        public void ANewPlayerPlaysLevelOneThenASavedPlayerStartsOnTheMap()
        {
            var state = Path.Combine(Path.GetTempPath(), "game-host-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                var first = RunHost(state);
                Assert.True(first.exitCode == 0, first.output);
                Assert.Contains("host: state LevelGameplayState", first.output);
                Assert.Contains("host: state MainMapState", first.output);

                var second = RunHost(state);
                Assert.True(second.exitCode == 0, second.output);
                Assert.DoesNotContain("host: state LevelGameplayState", second.output);
                Assert.Contains("host: state MainMapState", second.output);
            }
            finally
            {
                if (Directory.Exists(state)) Directory.Delete(state, true);
            }
        }
    }
}
