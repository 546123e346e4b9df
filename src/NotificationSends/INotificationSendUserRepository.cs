/*
 * Recipient queries scoped to one notification send, shaped like the app notification recipient
 * ones: paging and counting Pending recipients, and listing or counting by optional status.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public interface INotificationSendUserRepository : IRepository<NotificationSendUser, Guid>
{
    Task<List<NotificationSendUser>> GetPendingByNotificationSendIdAsync(
        Guid notificationSendId,
        int skipCount = 0,
        int maxResultCount = 500,
        CancellationToken cancellationToken = default);

    Task<int> GetPendingCountAsync(
        Guid notificationSendId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// A null or blank sorting lists newest first in the tests, and "Status" sorts by the stored
    /// enum value.
    /// </summary>
    Task<List<NotificationSendUser>> GetListByNotificationSendIdAsync(
        Guid notificationSendId,
        NotificationSendUserStatus? status = null,
        string? sorting = null,
        int skipCount = 0,
        int maxResultCount = 100,
        CancellationToken cancellationToken = default);

    Task<int> GetCountByNotificationSendIdAsync(
        Guid notificationSendId,
        NotificationSendUserStatus? status = null,
        CancellationToken cancellationToken = default);
}
