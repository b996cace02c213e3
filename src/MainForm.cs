/*
 * Runs a tray monitor that launches and supervises an external server process through
 * ProcessController and mirrors its state in the buttons, a status label and tray balloon tips.
 * The constructor wires up the output box and log folder and decides whether the window starts
 * visible. Load logs startup details and calls Start. That either leaves the form idle or checks
 * the port on a worker thread, asks any server already listening to shut down, kills processes
 * with the executable's name, checks again and then starts the process. State changes come back
 * through a Progress handler to ProgressAction and then UpdateUi, which marshals to the UI thread.
 * Closing the window by the user only hides it; the process is killed only on a real exit.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BioComponentMonitor
{
    public partial class MainForm : Form
    {
        private static readonly ILog Log = LogManager.GetLogger("BioComponentMonitor");
        /// <summary>
        /// Owns the server process; every start, restart, kill and shutdown in this form goes
        /// through this one instance.
        /// </summary>
        private readonly ProcessController _processController = new ProcessController();
        private readonly PropertySettingsStore _settings = PropertySettingsStore.Instance;

        /// <summary>
        /// Static so GetLoggingTextBox can hand out the output box without a form reference; it
        /// stays null until a MainForm has been constructed.
        /// </summary>
        private static TextBox _loggingTextBox;
        private readonly string _logDirectory;
        /// <summary>
        /// Status label texts per state; a state missing from this map shows an empty label in
        /// ProgressAction.
        /// </summary>
        private readonly Dictionary<ProcessController.ProcessState, String> _stateStrings = new Dictionary<ProcessController.ProcessState, String>()
        {
            { ProcessController.ProcessState.Initial, "Initial" },
            { ProcessController.ProcessState.CheckingPort, "Checking port..." },
            { ProcessController.ProcessState.Launching, "Launching..." },
            { ProcessController.ProcessState.Starting, "Loading Plugins..." },
            { ProcessController.ProcessState.Running, "Running" },
            { ProcessController.ProcessState.Stopping, "Stopping" },
            { ProcessController.ProcessState.Stopped, "Stopped" },
            { ProcessController.ProcessState.Error, "Error" }
        };

        /// <summary>
        /// Separates a real exit from hide-to-tray; only the Shutdown BioComponents path sets it,
        /// and FormClosing reads it.
        /// </summary>
        private bool _isExiting;

        /// <summary>
        /// A Minimized window state forces a hidden start even when the StartMinimized setting is
        /// false; otherwise that setting decides.
        /// </summary>
        public MainForm(FormWindowState formWindowState)
        {
            InitializeComponent();

            _loggingTextBox = uiOutput;

            // Keep in sync with bcs.config LogDirectory
            _logDirectory = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Fabrikam",
                "BioComponentServer"
            );

            // Does nothing if the folder already exists; it ensures the Logs button opens an
            // existing folder.
            Directory.CreateDirectory(_logDirectory);

            // Both buttons stay hidden, but UpdateUi still toggles their Enabled flags.
            uiShutdownBcs.Visible = false;
            uiKillBcs.Visible = false;
            var showOnStartup = !_settings.StartMinimized;
            if (formWindowState == FormWindowState.Minimized)
            {
                showOnStartup = false;
            }
            ShowWindow(showOnStartup);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Mono raises Load again each time the handle is recreated, as ShowInTaskbar does.
            Load -= MainForm_Load;
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var dateTime = DateTime.Now;
            var dateTimeString = $"{dateTime.ToShortDateString()} {dateTime.ToShortTimeString()}";
            Log.Info(
                $"BioComponent Monitor {version} starting {dateTimeString}"
            );
            Log.Info($"Working directory: {_settings.WorkingDirectory}");
            Log.Info($"Log directory: {_logDirectory}");
            Log.Info($"Command: {_settings.Executable} {_processController.GetArguments()}");
            Start();
        }

        /// <summary>
        /// Uses a secure connection when a non-blank certificate is configured and returns whether
        /// the close succeeded; it is used both by the port check and as the Shutdown callback.
        /// </summary>
        private bool SendShutDownMessage()
        {
            Log.Debug("Sending shutdown message to BioComponentServer");
            bool secure = !_settings.Certificate.IsNullOrWhiteSpace();
            return BioComponentServerCloser.Close(_settings.Host, _settings.Port, secure);
        }
        /// <summary>
        /// Hides by setting opacity to zero rather than calling Hide, so the form stays loaded;
        /// UpdateUi reads Opacity &lt; 1 to decide whether to show balloon tips.
        /// </summary>
        private void ShowWindow(bool show)
        {
            if (show)
            {
                Opacity = 1;
                this.BringToFront();
                ShowInTaskbar = true;
            }
            else
            {
                Opacity = 0;
                this.ShowInTaskbar = false;
            }
        }

        private void UpdateUi(ProcessController.ProcessState state, NotificationMessage notificationMessage = null)
        {
            // Called from worker threads, such as inside CheckPortAndCloseServers, so it re-enters
            // itself on the UI thread with the same arguments.
            if (uiStart.InvokeRequired)
            {
                uiStart.Invoke(new MethodInvoker(() => UpdateUi(state, notificationMessage)));
            }
            else
            {
                // These defaults apply to every state the switch does not list (CheckingPort,
                // Launching, Stopping), which leaves Start, Kill and Shutdown all disabled.
                Boolean isRunning = false;
                Boolean isStartEnabled = false;
                Boolean isShutdownEnabled = false;
                var startText = "Start";
                Log.Debug($"STATE: {state}");
                switch (state)
                {
                    case ProcessController.ProcessState.Initial:
                        isStartEnabled = true;
                        break;
                    case ProcessController.ProcessState.Starting:
                        isRunning = true;
                        break;
                    case ProcessController.ProcessState.Running:
                        isRunning = true;
                        isShutdownEnabled = true;
                        // The same button then acts as Restart, because uiStart_Click checks for
                        // the Running state.
                        startText = "Restart";
                        isStartEnabled = true;
                        break;
                    case ProcessController.ProcessState.Stopped:
                        isStartEnabled = true;
                        break;
                    case ProcessController.ProcessState.Error:
                        isStartEnabled = true;
                        break;
                }
                
                // Balloons appear only while the window is hidden; a visible window already shows
                // the state.
                if (notificationMessage != null && Opacity < 1)
                {
                    uiNotifyIcon.BalloonTipTitle = notificationMessage.Title;
                    uiNotifyIcon.BalloonTipText = notificationMessage.Message;
                    uiNotifyIcon.ShowBalloonTip(2000);

                }
                uiStart.Text = startText;
                uiStart.Enabled = isStartEnabled;

                uiKillBcs.Enabled = isRunning;
                uiShutdownBcs.Enabled = isShutdownEnabled;
            }
        }

        /// <summary>
        /// Matches processes by file name without extension; for example, a configured path ending
        /// in server.exe targets every process named "server", whoever started it. WaitForExit has
        /// no timeout. A failure on one process is logged, and the loop moves on to the next.
        /// </summary>
        private void CloseBioComponentServerProcess()
        {
            Log.Debug("Closing any running BioComponent Server processes");
            var executable = Path.GetFileNameWithoutExtension(_settings.Executable);
            var processes = Process.GetProcessesByName(executable);
            foreach (var process in processes)
            {
                Log.DebugFormat("Killing process: {0} {1} ", executable, process.Id);
                try
                {
                    process.Kill();
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    Log.Debug("Could not kill process: " + executable, ex);
                }
            }
        }

        /// <summary>
        /// Only State messages change the UI; other message types are ignored here.
        /// </summary>
        private void ProgressAction(ProcessController.ProcessMessage message)
        {
            if (message.Type == ProcessController.ProcessMessageType.State)
            {
                uiState.Text = _stateStrings.GetValueOrDefault(message.State, "");
                UpdateUi(message.State, message.Message);
            }
        }

        /// <summary>
        /// Handles the custom messages that SingleInstanceEnforcer defines, then always passes the
        /// message on to the base handler.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg == SingleInstanceEnforcer.WM_SHOWFIRSTINSTANCE)
            {
                SingleInstanceEnforcer.BringWindowToFront(Handle);
            }
            else if (message.Msg == SingleInstanceEnforcer.WM_RESTART)
            {
                RestartBioComponentServer();
            }
            else if (message.Msg == SingleInstanceEnforcer.WM_SHUTDOWN)
            {
                // A shutdown request from outside goes through the same confirmation dialog as the
                // button.
                uiShutdownBioComponents_Click(null, null);
            }
            base.WndProc(ref message);
        }

        private void Start()
        {
            // Launching first disables all buttons; when nothing is started, Initial re-enables
            // Start.
            UpdateUi(ProcessController.ProcessState.Launching);
            if (_settings.RunProcessOnStartup)
            {
                StartBioComponentServer();
            }
            else
            {
                UpdateUi(ProcessController.ProcessState.Initial);
            }
        }

        /// <summary>
        /// Binds to the first IPv4 address of the resolved host, with a blank host meaning
        /// localhost; a DNS failure or an empty list throws, unlike IsPortInUse.
        /// </summary>
        private bool IsPortInUseIpV4(String host, int port)
        {
            bool isPortInUse = false;
            host = host.IsNullOrWhiteSpace() ? "localhost" : host;
            var ipAddress = Array.FindAll(
               Dns.GetHostEntry(host).AddressList,
               a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
            );
            if (ipAddress.Length == 0)
            {
                throw new Exception("Machine has no ip addresses");
            }

            var localIp = ipAddress[0];
            try
            {
                var listener = new TcpListener(localIp, port) { ExclusiveAddressUse = true };
                listener.Start();
                listener.Stop();
            }
            catch (SocketException)
            {
                isPortInUse = true;
            }
            return isPortInUse;
        }

        /// <summary>
        /// Tries an exclusive bind on the first resolved address of any family; a SocketException
        /// means the port is in use. Any other failure, such as DNS, lands in Error with InUse left
        /// false.
        /// </summary>
        private PortCheckResponse IsPortInUse(String host, int port)
        {
            var checkResponse = new PortCheckResponse();
            checkResponse.InUse = false;
            host = host.IsNullOrWhiteSpace() ? "localhost" : host;
            try
            {
                var ipHostInfo = Dns.GetHostEntry(host);
                var ipAddress = ipHostInfo.AddressList[0];
                try
                {
                    var listener = new TcpListener(ipAddress, port) { ExclusiveAddressUse = true };
                    listener.Start();
                    listener.Stop();
                }
                catch (SocketException)
                {
                    checkResponse.InUse = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Exception checking host: {0} and port: {1}: ", host, port) + ex.Message);
                checkResponse.Error = ex.Message;
            }
            return checkResponse;
        }

        /// <summary>
        /// When Error is non-empty the check failed, and InUse carries no meaning.
        /// </summary>
        class PortCheckResponse
        {
            public bool InUse { get; set; }
            public String Error { get; set; }
        }

        /// <summary>
        /// Runs the whole sequence on a worker thread. The result comes from a second check after
        /// the shutdown attempt and the process kill. An error in the first check returns early
        /// without killing anything.
        /// </summary>
        private async Task<PortCheckResponse> CheckPortAndCloseServers()
        {
            return await Task.Run(() =>
            {
                UpdateUi(ProcessController.ProcessState.CheckingPort);
                var checkResponse = IsPortInUse(_settings.Host, _settings.Port);
                if (!string.IsNullOrEmpty(checkResponse.Error))
                {
                    return checkResponse;
                }
                if (checkResponse.InUse)
                {
                    // If PID is running another instance of bcs.exe close it
                    Log.Info("Port {0} in use, attempting to shutdown...".Format(_settings.Port));
                    string message;
                    if (SendShutDownMessage())
                    {
                        message = "BioComponentServer running on {0} was able to be shutdown.".Format(_settings.Port);
                    }
                    else
                    {
                        message = "Processing running on {0} is not a BioComponentServer or could not be shutdown.".Format(_settings.Port);
                    }
                    Log.Info(message);
                }
                // Runs even when the port was free, so no stray instance of the executable is left
                // before launch.
                CloseBioComponentServerProcess();
                return IsPortInUse(_settings.Host, _settings.Port);
            });
        }

        private async void StartBioComponentServer()
        {
            // Set directly because UpdateUi never touches the status label; only ProgressAction or
            // a later call replaces it.
            uiState.Text = "Checking port";
            var checkResponse = await CheckPortAndCloseServers();
            if (!string.IsNullOrWhiteSpace(checkResponse.Error))
            {
                UpdateUi(
                    ProcessController.ProcessState.Error,
                    new NotificationMessage(
                        "Cannot start BioComponent Server", 
                        "Error: " + checkResponse.Error
                    )
                );
                return;
            }
            if (checkResponse.InUse)
            {
                UpdateUi(
                    ProcessController.ProcessState.Error,
                    new NotificationMessage(
                        "Cannot start BioComponent Server",
                        $"Port {_settings.Port} on already in use"
                    )
                );
                return;
            }
            Log.Info("Starting BioComponentServer");
            // Created after the await has resumed on the UI thread, so progress callbacks are
            // posted back to that thread.
            var progressHandler = new Progress<ProcessController.ProcessMessage>(ProgressAction);
            await Task.Run(() =>
            {
                // The controller's Start runs on a worker thread so the UI stays responsive.
                _processController.Start(progressHandler);
            });
        }

        private void RestartBioComponentServer()
        {
            Log.Debug("User requesting restart");
            // AutoRestart is set before Restart so the controller brings the process back up.
            _processController.AutoRestart = true;
            _processController.Restart();
        }

        public static TextBox GetLoggingTextBox()
        {
            return _loggingTextBox;
        }

        /// <summary>
        /// The user's close button only hides the window; a flagged exit or any other close reason,
        /// such as system shutdown, kills the process and lets the form close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_isExiting && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                ShowWindow(false);
            }
            else
            {
                Log.InfoFormat("Shutting down application. Reason: " + e.CloseReason);
                _processController.Kill();

            }
        }

        private void uiStart_Click(object sender, EventArgs e)
        {
            // Reloads settings before each start or restart, so edited configuration takes effect
            // without relaunching the monitor.
            _settings.Reload();
            if (_processController.State == ProcessController.ProcessState.Running)
            {
                RestartBioComponentServer();
            }
            else
            {
                StartBioComponentServer();
            }
        }

        private void uiShutdownBcs_Click(object sender, EventArgs e)
        {
            // The controller receives the shutdown message sender as a callback instead of calling
            // it here.
            _processController.Shutdown(SendShutDownMessage);
        }

        private void uiKillBcs_Click(object sender, EventArgs e)
        {
            _processController.Kill();
        }

        private void uiShutdownBioComponents_Click(object sender, EventArgs e)
        {
            var value = MessageBox.Show(
                "Do you want to shutdown the BioComponents? This will prevent access to biometric capture devices.",
                "Shutdown BioComponents", 
                MessageBoxButtons.OKCancel, 
                MessageBoxIcon.Warning
            );
            if (value == DialogResult.Cancel)
            {
                return;
            }
            // The flag has to be set before Close, or FormClosing would cancel the close and only
            // hide the window.
            _processController?.Kill();
            _isExiting = true;
            Close();
        }

        private void uiLogs_Click(object sender, EventArgs e)
        {
            // Alt+click opens the configuration file instead of the log folder.
            if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                Process.Start(_settings.ConfigPath);                
            }
            else
            {
                Process.Start(_logDirectory);
            }
        }

        private void uiRestartMenuItem_Click(object sender, EventArgs e)
        {
            // The tray Restart item shares the Start button's logic, including the settings reload
            // and the Running check.
            uiStart_Click(null, null);
        }

        private void uiShutDownMenuItem_Click(object sender, EventArgs e)
        {
            uiShutdownBioComponents_Click(null, null);
        }

        private void uiOpenConsoleMenuItem_Click(object sender, EventArgs e)
        {
            ShowWindow(true);
        }

        private void uiClear_Click(object sender, EventArgs e)
        {
            uiOutput.Clear();
        }

        private void uiNotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a left click restores the window; a right click opens the attached context
            // menu.
            if (e.Button == MouseButtons.Left)
            {
                ShowWindow(true);
                ShowInTaskbar = true;
            }
        }

        private void uiNotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Clicking a balloon restores the hidden window so the user can see the state it
            // reported.
            ShowWindow(true);
            ShowInTaskbar = true;
        }
    }
}
