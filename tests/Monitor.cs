using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// The monitor kills every process named like the server before it starts one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BioComponentMonitor.Tests
{
    /// <summary>
    /// The monitor as Program starts it, its window on a UI thread of its own.
    /// </summary>
    public sealed class Monitor : IDisposable
    {
        public static readonly PropertySettingsStore Settings = PropertySettingsStore.Instance;
        private static readonly string ShippedConfig = File.ReadAllText(Settings.ConfigPath);
        // A port that a server has closed stays taken for a minute on Linux, so each start takes a new one.
        private static int _nextPort = new Random().Next(20000, 30000);
        private static readonly BlockingCollection<Action> UiJobs = new BlockingCollection<Action>();
        private readonly ManualResetEventSlim _closed = new ManualResetEventSlim();
        private SynchronizationContext _ui;

        static Monitor()
        {
            Assert.True(SingleInstanceEnforcer.TryBecomeFirstInstance(), "Another monitor is running.");
            // Every monitor runs on this one UI thread, as in the program: Mono's Windows Forms
            // did not serve a second one reliably.
            var ui = new Thread(() =>
            {
                foreach (var job in UiJobs.GetConsumingEnumerable())
                {
                    job();
                }
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        public static int Port { get; private set; }

        public static int NewPort() => _nextPort += 2;

        /// <summary>
        /// Writes the shipped config file with a new port and the given key and value pairs.
        /// </summary>
        public static void Configure(params string[] settings)
        {
            Port = NewPort();
            var document = XDocument.Parse(ShippedConfig);
            document.Descendants("add").Single(add => (string)add.Attribute("key") == "Port").SetAttributeValue("value", Port);
            for (var i = 0; i < settings.Length; i += 2)
            {
                document.Descendants("add").Single(add => (string)add.Attribute("key") == settings[i]).SetAttributeValue("value", settings[i + 1]);
            }
            document.Save(Settings.ConfigPath);
        }

        public Monitor(params string[] args)
        {
            // A new monitor process would read its config afresh.
            Settings.Reload();
            var loaded = new ManualResetEventSlim();
            UiJobs.Add(() =>
            {
                // A fresh context for each form, as in a new process: the last form's may be
                // closed with its form.
                _ui = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(_ui);
                Form = Program.CreateMainForm(args);
                Form.Load += (sender, e) => loaded.Set();
                Application.Run(Form);
                _closed.Set();
            });
            Assert.True(loaded.Wait(TimeSpan.FromSeconds(30)));
        }

        // The tests read the form from their own thread and post to it what a user does: under
        // Mono an Invoke that meets the form's own Invoke from a worker thread is never served.
        public MainForm Form { get; private set; }
        public bool IsClosed => _closed.IsSet;
        public string State => Text("uiState");
        public NotifyIcon Tray => (NotifyIcon)Field("uiNotifyIcon");
        public string Text(string control) => Form.Controls[control].Text;
        public object Field(string name) => typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public void Do(Action action) => _ui.Post(state => action(), null);
        public void Click(string button) => Do(((Button)Form.Controls[button]).PerformClick);
        public void ClickMenu(string item) => Do(Tray.ContextMenuStrip.Items[item].PerformClick);

        /// <summary>
        /// Runs a handler of the form's, for the buttons that it hides.
        /// </summary>
        public void Handle(string handler) => Do(() => typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, EventArgs.Empty }));

        /// <summary>
        /// Presses a button of the message box that the form has open.
        /// </summary>
        public void Answer(string button)
        {
            Button answer = null;
            Wait(
                () => (answer = Application.OpenForms.Cast<Form>().Where(form => form != Form && form.Visible)
                    .SelectMany(form => form.Controls.OfType<Button>()).FirstOrDefault(b => b.Text == button)) != null,
                "a message box"
            );
            Do(answer.PerformClick);
            Wait(() => !answer.FindForm().Visible, "the message box to close");
        }

        /// <summary>
        /// Waits for the state, with one server running in Running and none otherwise, and
        /// returns that server.
        /// </summary>
        public Process WaitForState(string state, int oldServer = 0)
        {
            Process[] servers = null;
            Wait(
                () => State == state
                    && (servers = Servers()).All(server => server.Id != oldServer)
                    && servers.Length == (state == "Running" ? 1 : 0),
                $"state {state}; the console has:\n{Text("uiOutput")}"
            );
            // The label is set first: let the UI thread finish the rest of the window.
            var applied = new ManualResetEventSlim();
            Do(applied.Set);
            Assert.True(applied.Wait(TimeSpan.FromSeconds(30)));
            return servers.FirstOrDefault();
        }

        public static void Wait(Func<bool> condition, string what)
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "Timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public static Process[] Servers() => Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Settings.Executable));

        /// <summary>
        /// Starts a server by hand, as one left from an earlier run would be.
        /// </summary>
        public static Process StartServer(int port)
        {
            Settings.Reload();
            var server = Process.Start(new ProcessStartInfo(Path.Combine(Settings.WorkingDirectory, Settings.Executable), "--port " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Wait(() => IsListening(port), "a server on port " + port);
            return server;
        }

        public static bool IsListening(int port)
        {
            try
            {
                using (new TcpClient("localhost", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!IsClosed)
            {
                // Closes the way the monitor's own exit does, which kills the server.
                Do(() =>
                {
                    typeof(MainForm).GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, true);
                    Form.Close();
                });
            }
            _closed.Wait(TimeSpan.FromSeconds(30));
            foreach (var server in Servers())
            {
                server.Kill();
            }
        }
    }
}
