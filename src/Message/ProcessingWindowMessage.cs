namespace TotalControlLite.Message
{
    /// <summary>
    /// Sent by DataFactory while it retries a remote call: try CurrentTry of MaxTries.
    /// </summary>
    public class ProcessingWindowMessage
    {
        public int MaxTries { get; set; }
        public int CurrentTry { get; set; }
        public ProcessingWindowMessageType MessageType { get; set; }
    }
}
