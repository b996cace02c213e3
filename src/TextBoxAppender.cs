using log4net.Appender;
using log4net.Core;
using System.Windows.Forms;

namespace BioComponentMonitor
{
    /// <summary>
    /// Writes each log line into the console of MainForm, on its UI thread.
    /// </summary>
    public class TextBoxAppender : AppenderSkeleton
    {
        protected override bool RequiresLayout => true;

        protected override void Append(LoggingEvent loggingEvent)
        {
            var textBox = MainForm.GetLoggingTextBox();
            if (textBox == null || textBox.IsDisposed)
            {
                return;
            }
            var text = RenderLoggingEvent(loggingEvent);
            if (textBox.InvokeRequired)
            {
                textBox.BeginInvoke(new MethodInvoker(() => textBox.AppendText(text)));
            }
            else
            {
                textBox.AppendText(text);
            }
        }
    }
}
