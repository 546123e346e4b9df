/*
 * Picks notification sends for a processing pass through the ABP EF Core repository base. Its one
 * query returns sends that are pending, or that began processing before a caller-given cutoff,
 * oldest first and capped at a caller-given count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public class EfCoreNotificationSendRepository
    : EfCoreRepository<IMessageServiceDbContext, NotificationSend, Guid>,
        INotificationSendRepository
{
    public EfCoreNotificationSendRepository(
        IDbContextProvider<IMessageServiceDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    public virtual async Task<List<NotificationSend>> GetPendingNotificationsAsync(
        DateTime stuckThreshold,
        int maxResult,
        CancellationToken cancellationToken = default)
    {
        // A Processing row with no SendStartedAt is never picked. With a cutoff of 10:00, a row
        // that started at 09:55 qualifies, but one that started at 10:05 does not.
        var query = (await GetQueryableAsync().ConfigureAwait(false))
            .Where(x => x.Status == NotificationSendStatus.Pending ||
                        (x.Status == NotificationSendStatus.Processing &&
                         x.SendStartedAt.HasValue &&
                         x.SendStartedAt.Value < stuckThreshold))
            .OrderBy(x => x.CreationTime)
            .Take(maxResult);

        return await AsyncExecuter
            .ToListAsync(query, GetCancellationToken(cancellationToken))
            .ConfigureAwait(false);
    }
}
