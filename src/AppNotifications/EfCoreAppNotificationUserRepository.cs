/*
 * Stores and queries the per-user delivery rows of an app notification on the service's EF Core
 * context, inherited from the ABP repository base. Bulk insert attaches rows to the context and
 * saves only on request. The read methods all filter by notification id and then narrow by status,
 * count, page or group on the database side. Two statistics methods fold grouped status counts
 * into summary objects. Listing runs through ApplySorting, which either takes a dynamic sort
 * string or falls back to newest first.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.AppNotifications;

/// <summary>
/// è¡¥è¶³è¡¨ç¨ä»åºå®ç°ï¼ç»§æ¿ EF Core ä»åºï¼
/// </summary>
public class EfCoreAppNotificationUserRepository
    : EfCoreRepository<IMessageServiceDbContext, AppNotificationUser, Guid>, IAppNotificationUserRepository
{
    /// <summary>
    /// The provider gives the base repository its database context; each method here fetches the
    /// context or queryable through it.
    /// </summary>
    public EfCoreAppNotificationUserRepository(IDbContextProvider<IMessageServiceDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    /// <summary>
    /// æ¹éæå¥è¡¥è¶³è¡¨è®°å½ï¼ç¨äºä»æ¡¥è§¦åï¼
    /// </summary>
    public override async Task InsertManyAsync(IEnumerable<AppNotificationUser> entities, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        // Materialising once means the sequence is enumerated a single time for both the Id loop
        // and AddRange.
        var entityArray = entities.ToArray();
        if (entityArray.IsNullOrEmpty())
        {
            // Empty input returns before a context is fetched, so no database work happens.
            return;
        }

        var dbContext = await GetDbContextAsync();
        // Combines the caller's token with the base repository's ambient one, and the result is
        // passed to every async call below.
        cancellationToken = GetCancellationToken(cancellationToken);
        
        foreach (var entity in entityArray)
        {
            // Gives each entity an Id through the base repository's check, so keys are set before
            // the rows are tracked.
            CheckAndSetId(entity);
        }

        await dbContext.Set<AppNotificationUser>().AddRangeAsync(entityArray, cancellationToken);

        // With autoSave false the rows are only tracked; they reach the database on a later
        // SaveChanges of the same context, such as the one the unit of work performs.
        if (autoSave)
        {
            await dbContext.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// æ ¹æ®æ´åä»»å¡IDè·åå¾åéç¨æ·åè¡¨ï¼å¸¦ç©ºå¼ä¼åï¼
    /// </summary>
    public async Task<List<AppNotificationUser>> GetPendingByAppNotificationIdAsync(Guid appNotificationId, int skipCount = 0, int maxResultCount = 500, CancellationToken cancellationToken = default)
    {
        // Oldest pending rows come first, so with the defaults skip 0 and max 500 a batch holds
        // the 500 earliest-created pending rows.
        return await (await GetQueryableAsync())
            .Where(x => x.AppNotificationId == appNotificationId && x.Status == AppNotificationUserStatus.Pending)
            .OrderBy(x => x.CreationTime)
            .PageBy(skipCount, maxResultCount)
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// è·åå¾åéæ°é
    /// </summary>
    public async Task<int> GetPendingCountAsync(Guid appNotificationId, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .Where(x => x.AppNotificationId == appNotificationId && x.Status == AppNotificationUserStatus.Pending)
            .CountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// è·åå¾åéææ°éï¼å«åéä¸­ï¼
    /// </summary>
    public async Task<int> GetPendingOrSendingCountAsync(Guid appNotificationId, CancellationToken cancellationToken = default)
    {
        // Counts rows not yet finished, both queued and in flight; zero means none remain Pending
        // or Sending for this notification.
        return await (await GetQueryableAsync())
            .Where(x => x.AppNotificationId == appNotificationId && 
                        (x.Status == AppNotificationUserStatus.Pending || x.Status == AppNotificationUserStatus.Sending))
            .CountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// è·åæ´åä»»å¡ç»è®¡ä¿¡æ¯
    /// </summary>
    public async Task<AppNotificationStats> GetAppNotificationStatsAsync(Guid appNotificationId, CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync())
            .Where(x => x.AppNotificationId == appNotificationId);

        // Grouping runs in the database and returns one row per status that occurs, so absent
        // statuses have no entry at all.
        var groupedStats = await query
            .GroupBy(x => x.Status)
            .Select(g => new { Status = g.Key, Count = g.Count() })
            .ToListAsync(GetCancellationToken(cancellationToken));

        // Missing statuses become 0 through ?. and ??; for groups Pending 3 and Success 7 this
        // yields Pending 3, Sending 0, Success 7, Failed 0, Skipped 0, Total 10. TotalCount sums
        // every group returned, including any status outside these five.
        return new AppNotificationStats
        {
            AppNotificationId = appNotificationId,
            PendingCount = groupedStats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Pending)?.Count ?? 0,
            SendingCount = groupedStats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Sending)?.Count ?? 0,
            SuccessCount = groupedStats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Success)?.Count ?? 0,
            FailedCount = groupedStats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Failed)?.Count ?? 0,
            SkippedCount = groupedStats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Skipped)?.Count ?? 0,
            TotalCount = groupedStats.Sum(x => x.Count)
        };
    }

    /// <summary>
    /// æ ¹æ®æ´åä»»å¡IDè·åå°ä»»å¡åè¡¨ï¼æ§è¡ä»£çæ¥è¯¢ï¼
    /// </summary>
    public async Task<List<AppNotificationUser>> GetListByAppNotificationIdAsync(Guid appNotificationId, AppNotificationUserStatus? status = null, string sorting = null, int skipCount = 0, int maxResultCount = 100, CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync()).Where(x => x.AppNotificationId == appNotificationId);

        // A null status means rows of all statuses are listed.
        if (status.HasValue)
        {
            query = query.Where(x => x.Status == status.Value);
        }

        // Sorting must come before PageBy so the page boundaries follow a defined order.
        query = ApplySorting(query, sorting);

        return await query.PageBy(skipCount, maxResultCount)
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// æ ¹æ®æ´åä»»å¡IDè·åå°ä»»å¡æ°éï¼æ§è¡ä»£çæ¥è¯¢ï¼
    /// </summary>
    public async Task<int> GetCountByAppNotificationIdAsync(Guid appNotificationId, AppNotificationUserStatus? status = null, CancellationToken cancellationToken = default)
    {
        var query = (await GetQueryableAsync()).Where(x => x.AppNotificationId == appNotificationId);

        if (status.HasValue)
        {
            query = query.Where(x => x.Status == status.Value);
        }

        return await query.CountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// æ ¹æ®æ´åä»»å¡IDè·åç»è®¡ä¿¡æ¯
    /// </summary>
    public virtual async Task<AppNotificationUserStatistics> GetStatisticsByAppNotificationIdAsync(Guid appNotificationId, CancellationToken cancellationToken = default)
    {
        // Same grouped query as GetAppNotificationStatsAsync, but the Success group fills
        // SentCount here.
        var result = (await GetQueryableAsync()).Where(x => x.AppNotificationId == appNotificationId).GroupBy(x => x.Status)
            .Select(g => new { Status = g.Key, Count = g.Count() });
            
        var stats = await result.ToListAsync(GetCancellationToken(cancellationToken));
        var statistics = new AppNotificationUserStatistics
        {
            AppNotificationId = appNotificationId,
            PendingCount = stats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Pending)?.Count ?? 0,
            SendingCount = stats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Sending)?.Count ?? 0,
            SentCount = stats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Success)?.Count ?? 0,
            FailedCount = stats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Failed)?.Count ?? 0,
            SkippedCount = stats.FirstOrDefault(x => x.Status == AppNotificationUserStatus.Skipped)?.Count ?? 0
        };
        // Unlike the sum in GetAppNotificationStatsAsync, this total adds only the five named
        // counts, so rows in any other status are left out.
        statistics.TotalCount = statistics.PendingCount + statistics.SendingCount + statistics.SentCount + statistics.FailedCount + statistics.SkippedCount;
        return statistics;
    }

    /// <summary>
    /// åºç¨æåºæä»¶
    /// </summary>
    protected virtual IQueryable<AppNotificationUser> ApplySorting(IQueryable<AppNotificationUser> query, string sorting)
    {
        // Null, empty or whitespace sorting falls back to newest first; any other text is parsed
        // by System.Linq.Dynamic.Core's OrderBy, such as "CreationTime desc".
        if (string.IsNullOrWhiteSpace(sorting))
        {
            return query.OrderByDescending(x => x.CreationTime);
        }

        // ä¼å å¤çå¸¸è§çæåºå­æ®µ
        return query.OrderBy(sorting);
    }
}
