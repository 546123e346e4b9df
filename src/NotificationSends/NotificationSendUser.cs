/*
 * One recipient of a notification send, linked by NotificationSendId, with a status and a creation
 * time used for ordering.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public class NotificationSendUser : IEntity<Guid>
{
    public Guid Id { get; set; }

    public Guid NotificationSendId { get; set; }

    public NotificationSendUserStatus Status { get; set; }

    public DateTime CreationTime { get; set; } = DateTime.Now;
}
