namespace TotalControlLite.Message
{
    /// <summary>
    /// Asks App for a new login window. It carries nothing.
    /// </summary>
    public class ShowLoginScreenMessage
    {
    }
}
