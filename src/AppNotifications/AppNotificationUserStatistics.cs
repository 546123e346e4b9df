/*
 * The same counts as AppNotificationStats, except that Success recipients are reported as
 * SentCount, as the tests check.
 */
using System;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public class AppNotificationUserStatistics
{
    public Guid AppNotificationId { get; set; }

    public int PendingCount { get; set; }

    public int SendingCount { get; set; }

    public int SentCount { get; set; }

    public int FailedCount { get; set; }

    public int SkippedCount { get; set; }

    public int TotalCount { get; set; }
}
