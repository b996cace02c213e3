using log4net;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace BioComponentMonitor.Tests
{
    public class UserActionTests
    {
        [Fact]
        public void StartBringsTheServerToRunning()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
                Assert.Equal("Restart", monitor.Text("uiStart"));
            }
        }

        [Fact]
        public void StartShutsDownAServerOnThePortAndKillsTheOthers()
        {
            Monitor.Configure();
            var onPort = Monitor.StartServer(Monitor.Port);
            var elsewhere = Monitor.StartServer(Monitor.NewPort());
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
                Assert.True(onPort.HasExited && elsewhere.HasExited);
                Assert.Contains("Shutdown requested", onPort.StandardOutput.ReadToEnd());
                Assert.DoesNotContain("Shutdown requested", elsewhere.StandardOutput.ReadToEnd());
            }

            // A hung server does not answer the shutdown message, so only the kill frees the port.
            Monitor.Configure();
            Process.Start("kill", "-STOP " + Monitor.StartServer(Monitor.Port).Id).WaitForExit();
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
            }
        }

        [Fact]
        public void StartButtonTakesAnEditedConfigWhenNothingRunsOnStartup()
        {
            Monitor.Configure("RunProcessOnStartup", "false");
            using (var monitor = new Monitor())
            {
                Assert.True(monitor.Form.Controls["uiStart"].Enabled);
                Assert.Equal("Start", monitor.Text("uiStart"));
                Thread.Sleep(1000);
                Assert.Empty(Monitor.Servers());

                Monitor.Configure("RunProcessOnStartup", "false");
                monitor.Click("uiStart");
                monitor.WaitForState("Running");
                Assert.True(Monitor.IsListening(Monitor.Port));
            }
        }

        [Fact]
        public void RestartFromTheButtonAndTheTrayMenuStartsANewServer()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                var first = monitor.WaitForState("Running");
                monitor.Click("uiStart");
                var second = monitor.WaitForState("Running", first.Id);
                monitor.ClickMenu("uiRestartMenuItem");
                monitor.WaitForState("Running", second.Id);
            }
        }

        [Fact]
        public void ShutdownAndKillLeaveTheServerDown()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                var first = monitor.WaitForState("Running");
                // A restart sets AutoRestart, which must not bring the server back.
                monitor.Click("uiStart");
                monitor.WaitForState("Running", first.Id);
                monitor.Handle("uiKillBcs_Click");
                AssertStaysStopped(monitor);
                monitor.Click("uiStart");
                monitor.WaitForState("Running");
                monitor.Handle("uiShutdownBcs_Click");
                AssertStaysStopped(monitor);
            }
        }

        private static void AssertStaysStopped(Monitor monitor)
        {
            monitor.WaitForState("Stopped");
            Thread.Sleep(1500);
            monitor.WaitForState("Stopped");
        }

        [Fact]
        public void ShutdownBioComponentsAsksFirst()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
                monitor.Click("uiShutdownBioComponents");
                monitor.Answer("Cancel");
                Thread.Sleep(500);
                Assert.False(monitor.IsClosed);
                Assert.Single(Monitor.Servers());

                monitor.Click("uiShutdownBioComponents");
                monitor.Answer("OK");
                Monitor.Wait(() => monitor.IsClosed, "the monitor to close");
                Assert.Empty(Monitor.Servers());
            }
        }

        [Fact]
        public void ClosingHidesTheWindowAndTheTrayShowsItAgain()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
                monitor.Do(monitor.Form.Close);
                Monitor.Wait(() => monitor.Form.Opacity == 0 && !monitor.Form.ShowInTaskbar, "the window to hide");
                Assert.Single(Monitor.Servers());

                monitor.ClickMenu("uiOpenConsoleMenuItem");
                Monitor.Wait(() => monitor.Form.Opacity == 1 && monitor.Form.ShowInTaskbar, "the window to show");

                monitor.Do(monitor.Form.Close);
                Monitor.Wait(() => monitor.Form.Opacity == 0, "the window to hide");
                monitor.Do(() => typeof(NotifyIcon).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(monitor.Tray, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) }));
                Monitor.Wait(() => monitor.Form.Opacity == 1, "the window to show");
                Assert.False(monitor.IsClosed);
            }
        }

        [Fact]
        public async Task ConsoleShowsTheServerAndWorkerLinesAndClears()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                monitor.WaitForState("Running");
                Monitor.Wait(() => monitor.Text("uiOutput").Contains("Listening on localhost:" + Monitor.Port), "the server's line");
                monitor.Click("uiClear");
                Monitor.Wait(() => monitor.Text("uiOutput") == "", "the console to clear");
                await Task.Run(() => LogManager.GetLogger("Test").Info("from a worker thread"));
                Monitor.Wait(() => monitor.Text("uiOutput").Contains("from a worker thread"), "the worker's line");
            }
        }

        [Fact]
        public void ASecondLaunchHandsItsArgumentToTheFirst()
        {
            Monitor.Configure();
            using (var monitor = new Monitor())
            {
                var first = monitor.WaitForState("Running");
                // Bringing the window to front shows nothing under Xvfb, which has no window manager.
                Launch("");
                Launch("/restart");
                monitor.WaitForState("Running", first.Id);

                Launch("/shutdown");
                monitor.Answer("Cancel");
                Assert.False(monitor.IsClosed);
            }
        }

        private static void Launch(string argument)
        {
            using (var launch = Process.Start(new ProcessStartInfo("mono", $"\"{typeof(Program).Assembly.Location}\" {argument}") { UseShellExecute = false }))
            {
                var exited = launch.WaitForExit(30000);
                if (!exited)
                {
                    launch.Kill();
                }
                Assert.True(exited && launch.ExitCode == 0, "The second launch did not hand on its argument.");
            }
        }

        [Fact]
        public void CloserShutsDownTheServerAndFailsWhenNothingListens()
        {
            Monitor.Configure();
            Monitor.Settings.Reload();
            using (var server = Monitor.StartServer(Monitor.Port))
            {
                Assert.True(BioComponentServerCloser.Close("", Monitor.Port, false));
                Assert.True(server.WaitForExit(10000));
            }
            Assert.False(BioComponentServerCloser.Close("localhost", Monitor.Port, false));
        }
    }
}
