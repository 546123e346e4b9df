/*
 * States of a send; Processing rows can be picked again once stuck.
 */
namespace EvreVex.Vcp.MessageService.NotificationSends;

public enum NotificationSendStatus
{
    Pending,
    Processing,
}
