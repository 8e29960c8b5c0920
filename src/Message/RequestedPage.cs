/*
 * Enumerates two requestable pages; Main is zero, the default value.
 */
namespace TotalControlLite.Message
{
    public enum RequestedPage
    {
        Main,
        Payment
    }
}
