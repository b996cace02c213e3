using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace BioComponentMonitor.Tests
{
    /// <summary>
    /// Each monitor starts hidden, so that its notifications show as balloons.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void APortHeldByAnotherProgramEndsInErrorAndIsLeftAlone()
        {
            Monitor.Configure();
            var listener = new TcpListener(Dns.GetHostEntry("localhost").AddressList[0], Monitor.Port);
            listener.Start();
            try
            {
                using (var monitor = new Monitor("/minimized"))
                {
                    Monitor.Wait(() => monitor.Tray.BalloonTipText.Contains("already in use"), "the port's notification");
                    // Start is enabled in the same UI call that sets the notification, just after it.
                    Monitor.Wait(() => monitor.Form.Controls["uiStart"].Enabled, "Start to be enabled");
                    Assert.Empty(Monitor.Servers());
                    Assert.True(Monitor.IsListening(Monitor.Port));
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void AHostThatDoesNotResolveEndsInErrorAndKillsNothing()
        {
            Monitor.Configure("Host", "nonexistent.invalid");
            using (var server = Monitor.StartServer(Monitor.NewPort()))
            using (var monitor = new Monitor("/minimized"))
            {
                Monitor.Wait(() => monitor.Tray.BalloonTipText.StartsWith("Error: "), "the lookup's notification");
                Assert.Equal("Cannot start BioComponent Server", monitor.Tray.BalloonTipTitle);
                Assert.False(server.HasExited);
            }
        }

        [Fact]
        public void AnExecutableThatCannotStartEndsInError()
        {
            Monitor.Configure("Executable", "missing");
            using (var monitor = new Monitor("/minimized"))
            {
                monitor.WaitForState("Error");
                Assert.Equal("Cannot start BioComponent Server", monitor.Tray.BalloonTipTitle);
                Assert.NotEmpty(monitor.Tray.BalloonTipText);
            }
        }

        [Fact]
        public void AServerThatDiesIsReportedAndComesBackOnlyWithAutoRestart()
        {
            Monitor.Configure();
            using (var monitor = new Monitor("/minimized"))
            {
                var first = monitor.WaitForState("Running");
                first.Kill();
                monitor.WaitForState("Stopped", first.Id);
                Assert.Equal("BioComponent Server stopped", monitor.Tray.BalloonTipTitle);
                Thread.Sleep(1500);
                monitor.WaitForState("Stopped");

                monitor.Click("uiStart");
                var second = monitor.WaitForState("Running");
                // A restart sets AutoRestart.
                monitor.Click("uiStart");
                var third = monitor.WaitForState("Running", second.Id);
                third.Kill();
                monitor.WaitForState("Running", third.Id);
            }
        }
    }
}
