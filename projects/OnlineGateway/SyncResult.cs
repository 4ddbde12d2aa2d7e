/*
 * Sync outcome: success, failure, or failure flagged as ErrorWithRetry.
 */
namespace OnlineGateway
{
    public enum SyncResult
    {
        Ok,
        Error,
        ErrorWithRetry
    }
}
