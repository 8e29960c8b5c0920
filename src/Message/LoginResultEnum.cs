/*
 * Enumerates three login outcomes; Online is zero, the default value.
 */
namespace TotalControlLite.Message
{
    public enum LoginResultEnum
    {
        Online,
        Offline,
        Error
    }
}
