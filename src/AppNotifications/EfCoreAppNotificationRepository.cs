/*
 * Reads AppNotification rows for a sending workflow: the ones waiting to be sent, including those
 * left stuck mid-send, and the ones currently marked Processing, either all at once or one page at
 * a time. Each method builds a query on the repository's queryable and runs it asynchronously with
 * the resolved cancellation token.
 */
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.AppNotifications;

public class EfCoreAppNotificationRepository : EfCoreRepository<IMessageServiceDbContext, AppNotification, Guid>, IAppNotificationRepository
{
    public EfCoreAppNotificationRepository(IDbContextProvider<IMessageServiceDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Returns up to maxResult notifications, oldest CreationTime first, that are Pending or are
    /// Processing with a SendStartedAt earlier than stuckThreshold. For a threshold of 10:00, a
    /// Processing row started at 09:55 is included, but not one started at 10:05 or one with no
    /// start time.
    /// </summary>
    public virtual async Task<List<AppNotification>> GetPendingNotificationsAsync(DateTime stuckThreshold, int maxResult, CancellationToken cancellationToken = default)
    {
        var notifications = (await GetQueryableAsync())
            .Where(x => x.Status == AppNotificationStatus.Pending || 
                        (x.Status == AppNotificationStatus.Processing && x.SendStartedAt.HasValue && x.SendStartedAt.Value < stuckThreshold))
            .OrderBy(x => x.CreationTime)
            .Take(maxResult);

        return await AsyncExecuter.ToListAsync(notifications, GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Loads every Processing notification with no ordering, so row order is not defined.
    /// </summary>
    public virtual async Task<List<AppNotification>> GetProcessingNotificationsAsync(CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync())
            .Where(x => x.Status == AppNotificationStatus.Processing);

        return await AsyncExecuter.ToListAsync(query, GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Sorts by CreationTime before paging so that skipCount walks through a consistent sequence of
    /// Processing rows.
    /// </summary>
    public virtual async Task<List<AppNotification>> GetProcessingNotificationsAsync(int skipCount, int maxResultCount, CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync())
            .Where(x => x.Status == AppNotificationStatus.Processing)
            .OrderBy(x => x.CreationTime)
            .PageBy(skipCount, maxResultCount);

        return await AsyncExecuter.ToListAsync(query, GetCancellationToken(cancellationToken));
    }
}
