/*
 * Enumerates three processing window messages: Open, Close and Update.
 */
namespace TotalControlLite.Message
{
    public enum ProcessingWindowMessageType
    {
        Open,
        Close,
        Update
    }
}
