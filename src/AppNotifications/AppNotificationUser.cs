/*
 * One recipient of an app notification, linked by AppNotificationId, with a status and a creation
 * time used for ordering.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public class AppNotificationUser : IEntity<Guid>
{
    public Guid Id { get; set; }

    public Guid AppNotificationId { get; set; }

    public AppNotificationUserStatus Status { get; set; }

    public DateTime CreationTime { get; set; } = DateTime.Now;
}
