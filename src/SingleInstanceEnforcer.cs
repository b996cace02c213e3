using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace BioComponentMonitor
{
    /// <summary>
    /// Keeps one monitor running. The first instance owns a listener on the loopback address; a
    /// later instance sends it a message number there and exits, and the first instance hands
    /// that message to its form's WndProc.
    /// </summary>
    public static class SingleInstanceEnforcer
    {
        public const int WM_SHOWFIRSTINSTANCE = 0x8001;
        public const int WM_RESTART = 0x8002;
        public const int WM_SHUTDOWN = 0x8003;

        private const int InstancePort = 28917;
        private static TcpListener _listener;
        private static Form _form;

        /// <summary>
        /// Takes the listener; false when another instance holds it already.
        /// </summary>
        public static bool TryBecomeFirstInstance()
        {
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, InstancePort) { ExclusiveAddressUse = true };
                _listener.Start();
                return true;
            }
            catch (SocketException)
            {
                _listener = null;
                return false;
            }
        }

        public static void SendToFirstInstance(int message)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, InstancePort);
                using (var writer = new BinaryWriter(client.GetStream()))
                {
                    writer.Write(message);
                }
            }
        }

        /// <summary>
        /// Hands the messages of later instances to form on its UI thread.
        /// </summary>
        public static void Listen(Form form)
        {
            var listening = _form != null;
            _form = form;
            if (listening || _listener == null)
            {
                return;
            }
            new Thread(() =>
            {
                while (true)
                {
                    int number;
                    using (var client = _listener.AcceptTcpClient())
                    using (var reader = new BinaryReader(client.GetStream()))
                    {
                        number = reader.ReadInt32();
                        // Waits for the sender to close first: the side that closes first keeps
                        // the port taken for a while on Linux, and a later first instance could
                        // not listen on it.
                        reader.BaseStream.ReadByte();
                    }
                    var target = _form;
                    target.BeginInvoke(new MethodInvoker(() =>
                    {
                        var message = Message.Create(target.Handle, number, IntPtr.Zero, IntPtr.Zero);
                        target.WindowTarget.OnMessage(ref message);
                    }));
                }
            }) { IsBackground = true }.Start();
        }

        public static void BringWindowToFront(IntPtr handle)
        {
            var form = (Form)Control.FromHandle(handle);
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.Activate();
        }
    }
}
