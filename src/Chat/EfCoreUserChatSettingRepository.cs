/*
 * Looks up per-user chat settings, stored with long keys, by user id; the repository is registered
 * with a transient lifetime.
 */
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.Chat;

public class EfCoreUserChatSettingRepository :
    EfCoreRepository<IMessageServiceDbContext, UserChatSetting, long>,
    IUserChatSettingRepository,
    ITransientDependency
{
    public EfCoreUserChatSettingRepository(IDbContextProvider<IMessageServiceDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Returns null when the user has no row. AsNoTracking means the entity is detached, so edits
    /// to it are not saved unless it is explicitly updated; with several matching rows, which one
    /// comes first is not defined.
    /// </summary>
    public async Task<UserChatSetting> FindByUserIdAsync(Guid userId, CancellationToken cancellationToken = default)
    {
        return await (await GetDbSetAsync())
            .Where(x => x.UserId == userId)
            .AsNoTracking()
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Reports true as soon as any settings row exists for the user, without looking at the row's
    /// values.
    /// </summary>
    public async Task<bool> UserHasOpendImAsync(Guid userId, CancellationToken cancellationToken = default)
    {
        return await (await GetDbSetAsync())
            .AnyAsync(x => x.UserId == userId, GetCancellationToken(cancellationToken));
    }
}
