using log4net;
using System;
using System.Net;

namespace BioComponentMonitor
{
    /// <summary>
    /// Asks a running BioComponent Server to shut itself down: a POST to /shutdown on its port.
    /// </summary>
    public static class BioComponentServerCloser
    {
        private static readonly ILog Log = LogManager.GetLogger("BioComponentMonitor");

        /// <summary>
        /// True only when the server answered with success; false when nothing listens, the
        /// answer is an error, or it times out.
        /// </summary>
        public static bool Close(string host, int port, bool secure)
        {
            host = host.IsNullOrWhiteSpace() ? "localhost" : host;
            try
            {
                var request = WebRequest.CreateHttp($"{(secure ? "https" : "http")}://{host}:{port}/shutdown");
                request.Method = "POST";
                request.ContentLength = 0;
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Debug($"Shutdown message to {host}:{port} failed: {ex.Message}");
                return false;
            }
        }
    }
}
