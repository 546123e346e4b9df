/*
 * Adds two queries to the generic repository: picking notifications to send and listing Processing
 * ones. Per the tests, the pick takes Pending rows and Processing rows started before
 * stuckThreshold, oldest created first, up to maxResult. The paged listing is oldest first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public interface IAppNotificationRepository : IRepository<AppNotification, Guid>
{
    Task<List<AppNotification>> GetPendingNotificationsAsync(DateTime stuckThreshold, int maxResult, CancellationToken cancellationToken = default);

    Task<List<AppNotification>> GetProcessingNotificationsAsync(CancellationToken cancellationToken = default);

    Task<List<AppNotification>> GetProcessingNotificationsAsync(int skipCount, int maxResultCount, CancellationToken cancellationToken = default);
}
