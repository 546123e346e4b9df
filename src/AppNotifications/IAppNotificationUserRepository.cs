/*
 * Recipient queries scoped to one app notification: paging and counting its Pending recipients,
 * building per-status statistics, and listing or counting by optional status. The tests check that
 * each query ignores recipients of other notifications.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public interface IAppNotificationUserRepository : IRepository<AppNotificationUser, Guid>
{
    /// <summary>
    /// The tests expect oldest CreationTime first, and skipCount and maxResultCount page that
    /// order.
    /// </summary>
    Task<List<AppNotificationUser>> GetPendingByAppNotificationIdAsync(Guid appNotificationId, int skipCount = 0, int maxResultCount = 500, CancellationToken cancellationToken = default);

    Task<int> GetPendingCountAsync(Guid appNotificationId, CancellationToken cancellationToken = default);

    Task<int> GetPendingOrSendingCountAsync(Guid appNotificationId, CancellationToken cancellationToken = default);

    Task<AppNotificationStats> GetAppNotificationStatsAsync(Guid appNotificationId, CancellationToken cancellationToken = default);

    /// <summary>
    /// A null or blank sorting gives newest first in the tests. Otherwise the string names a
    /// property with an optional desc, such as "CreationTime desc" or "Status".
    /// </summary>
    Task<List<AppNotificationUser>> GetListByAppNotificationIdAsync(Guid appNotificationId, AppNotificationUserStatus? status = null, string sorting = null, int skipCount = 0, int maxResultCount = 100, CancellationToken cancellationToken = default);

    Task<int> GetCountByAppNotificationIdAsync(Guid appNotificationId, AppNotificationUserStatus? status = null, CancellationToken cancellationToken = default);

    Task<AppNotificationUserStatistics> GetStatisticsByAppNotificationIdAsync(Guid appNotificationId, CancellationToken cancellationToken = default);
}
