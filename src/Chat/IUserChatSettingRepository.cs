/*
 * Looks up a user's chat setting. The tests expect null for a user without one, and treat having a
 * row as having opened IM.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace EvreVex.Vcp.MessageService.Chat;

public interface IUserChatSettingRepository : IRepository<UserChatSetting, long>
{
    Task<UserChatSetting> FindByUserIdAsync(Guid userId, CancellationToken cancellationToken = default);

    Task<bool> UserHasOpendImAsync(Guid userId, CancellationToken cancellationToken = default);
}
