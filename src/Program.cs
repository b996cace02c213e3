using log4net.Config;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BioComponentMonitor
{
    public static class Program
    {
        /// <summary>
        /// A second launch hands its argument to the running monitor and exits: /restart restarts
        /// the server, /shutdown asks to shut it down, anything else brings the window to front.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (!SingleInstanceEnforcer.TryBecomeFirstInstance())
            {
                SingleInstanceEnforcer.SendToFirstInstance(
                    args.Contains("/restart") ? SingleInstanceEnforcer.WM_RESTART
                    : args.Contains("/shutdown") ? SingleInstanceEnforcer.WM_SHUTDOWN
                    : SingleInstanceEnforcer.WM_SHOWFIRSTINSTANCE
                );
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainForm(args));
        }

        /// <summary>
        /// The first instance's window: logging configured, listening for later instances.
        /// </summary>
        public static MainForm CreateMainForm(string[] args)
        {
            XmlConfigurator.Configure(new FileInfo(PropertySettingsStore.Instance.ConfigPath));
            var form = new MainForm(args.Contains("/minimized") ? FormWindowState.Minimized : FormWindowState.Normal);
            SingleInstanceEnforcer.Listen(form);
            return form;
        }
    }
}
