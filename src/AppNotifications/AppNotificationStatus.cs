/*
 * Notification states; Processing rows started too long ago are picked again as stuck.
 */
namespace EvreVex.Vcp.MessageService.AppNotifications;

public enum AppNotificationStatus
{
    Pending,
    Processing,
}
