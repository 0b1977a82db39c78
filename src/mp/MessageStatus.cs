/*
 * Lists four message states; NotSent is zero, so it is the default.
 */
namespace mp
{
    public enum MessageStatus
    {
        NotSent,
        Pending,
        Billed,
        Failed
    }
}
