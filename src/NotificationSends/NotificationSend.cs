/*
 * A notification send row: its status, an optional send start time and a creation time that
 * defaults to local now.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public class NotificationSend : IEntity<Guid>
{
    public Guid Id { get; set; }

    public NotificationSendStatus Status { get; set; }

    public DateTime? SendStartedAt { get; set; }

    public DateTime CreationTime { get; set; } = DateTime.Now;
}
