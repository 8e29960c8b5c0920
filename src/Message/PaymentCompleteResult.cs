/*
 * Enumerates three payment outcomes; Success is zero, the default value.
 */
namespace TotalControlLite.Message
{
    public enum PaymentCompleteResult
    {
        Success,
        Cancelled,
        Failed
    }
}
