namespace BioComponentMonitor
{
    /// <summary>
    /// A balloon for the tray icon: MainForm shows it while the window is hidden.
    /// </summary>
    public class NotificationMessage
    {
        public NotificationMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }
        public string Message { get; }
    }
}
