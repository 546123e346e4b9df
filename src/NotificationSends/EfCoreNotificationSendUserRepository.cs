/*
 * Reads the per-user rows of a notification send, either as pending batches or as filtered, sorted
 * pages with matching counts. Every query is scoped to one send id. Each list method and its count
 * method use the same filters, so a count matches the rows its list can page through. Queries
 * start from the queryable supplied by the ABP EF Core base and run through EF Core async
 * extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public class EfCoreNotificationSendUserRepository
    : EfCoreRepository<IMessageServiceDbContext, NotificationSendUser, Guid>,
        INotificationSendUserRepository
{
    public EfCoreNotificationSendUserRepository(
        IDbContextProvider<IMessageServiceDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    public async Task<List<NotificationSendUser>> GetPendingByNotificationSendIdAsync(
        Guid notificationSendId,
        int skipCount = 0,
        int maxResultCount = 500,
        CancellationToken cancellationToken = default)
    {
        // Ordering by CreationTime gives paging a fixed order. With the defaults, skip 0 and take
        // 500, the call returns the 500 oldest pending rows.
        var query = (await GetQueryableAsync().ConfigureAwait(false))
            .Where(x => x.NotificationSendId == notificationSendId &&
                        x.Status == NotificationSendUserStatus.Pending)
            .OrderBy(x => x.CreationTime)
            .PageBy(skipCount, maxResultCount);

        return await query.ToListAsync(GetCancellationToken(cancellationToken))
            .ConfigureAwait(false);
    }

    public async Task<int> GetPendingCountAsync(
        Guid notificationSendId,
        CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync().ConfigureAwait(false))
            .Where(x => x.NotificationSendId == notificationSendId &&
                        x.Status == NotificationSendUserStatus.Pending);

        return await query.CountAsync(GetCancellationToken(cancellationToken))
            .ConfigureAwait(false);
    }

    public async Task<List<NotificationSendUser>> GetListByNotificationSendIdAsync(
        Guid notificationSendId,
        NotificationSendUserStatus? status = null,
        string? sorting = null,
        int skipCount = 0,
        int maxResultCount = 100,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync().ConfigureAwait(false);

        query = query.Where(x => x.NotificationSendId == notificationSendId);

        // A null status keeps rows of every status, and only a value narrows the set.
        if (status.HasValue)
        {
            query = query.Where(x => x.Status == status.Value);
        }

        // Sorting is applied before paging, so each page is a slice of the sorted set.
        query = ApplySorting(query, sorting);

        query = query.PageBy(skipCount, maxResultCount);

        return await query.ToListAsync(GetCancellationToken(cancellationToken))
            .ConfigureAwait(false);
    }

    public async Task<int> GetCountByNotificationSendIdAsync(
        Guid notificationSendId,
        NotificationSendUserStatus? status = null,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync().ConfigureAwait(false);

        query = query.Where(x => x.NotificationSendId == notificationSendId);

        if (status.HasValue)
        {
            query = query.Where(x => x.Status == status.Value);
        }

        return await query.CountAsync(GetCancellationToken(cancellationToken))
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Takes a Dynamic LINQ order clause such as "CreationTime desc", and a null, empty or blank
    /// value falls back to newest first. The string is parsed at run time, so a property name that
    /// does not exist fails while the query is being built, not at compile time.
    /// </summary>
    protected virtual IQueryable<NotificationSendUser> ApplySorting(
        IQueryable<NotificationSendUser> query,
        string? sorting)
    {
        if (string.IsNullOrWhiteSpace(sorting))
        {
            return query.OrderByDescending(x => x.CreationTime);
        }

        return query.OrderBy(sorting);
    }
}
