/*
 * Recipient delivery states, matching the app notification recipient ones.
 */
namespace EvreVex.Vcp.MessageService.NotificationSends;

public enum NotificationSendUserStatus
{
    Pending,
    Sending,
    Success,
    Failed,
    Skipped,
}
