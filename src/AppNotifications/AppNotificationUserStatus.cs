/*
 * Recipient states; the statistics count each one, with Success counted as sent.
 */
namespace EvreVex.Vcp.MessageService.AppNotifications;

public enum AppNotificationUserStatus
{
    Pending,
    Sending,
    Success,
    Failed,
    Skipped,
}
