/*
 * Picks sends to start. The tests expect Pending sends plus Processing ones started before
 * stuckThreshold, oldest first, at most maxResult.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace EvreVex.Vcp.MessageService.NotificationSends;

public interface INotificationSendRepository : IRepository<NotificationSend, Guid>
{
    Task<List<NotificationSend>> GetPendingNotificationsAsync(
        DateTime stuckThreshold,
        int maxResult,
        CancellationToken cancellationToken = default);
}
