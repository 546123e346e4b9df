/*
 * Per-status recipient counts of one app notification and their total, as the stats query fills
 * them.
 */
using System;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public class AppNotificationStats
{
    public Guid AppNotificationId { get; set; }

    public int PendingCount { get; set; }

    public int SendingCount { get; set; }

    public int SuccessCount { get; set; }

    public int FailedCount { get; set; }

    public int SkippedCount { get; set; }

    public int TotalCount { get; set; }
}
