/*
 * A notification row: its status, an optional send start time and a creation time that defaults to
 * local now.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public class AppNotification : IEntity<Guid>
{
    public Guid Id { get; set; }

    public AppNotificationStatus Status { get; set; }

    public DateTime? SendStartedAt { get; set; }

    public DateTime CreationTime { get; set; } = DateTime.Now;
}
