/*
 * Checks the notification send pick with the same seed as the app notification test: Pending plus
 * stuck Processing rows, oldest created first, capped by maxResult.
 */
using System.Linq;
using System.Threading.Tasks;
using EvreVex.Vcp.MessageService.NotificationSends;
using Xunit;
using static EvreVex.Vcp.MessageService.Tests.TestDatabase;

namespace EvreVex.Vcp.MessageService.Tests;

public class NotificationSendRepositoryTests
{
    [Fact]
    public async Task Picks_pending_and_stuck_processing_sends_oldest_first_at_most_max_result()
    {
        using var db = new TestDatabase();
        // This send started before T0, so it is stuck. The send with no start and the one started
        // exactly at T0 are not.
        var stuck = new NotificationSend { Status = NotificationSendStatus.Processing, SendStartedAt = T0.AddMinutes(-1), CreationTime = T0.AddMinutes(2) };
        var pending = new NotificationSend { Status = NotificationSendStatus.Pending, CreationTime = T0.AddMinutes(3) };
        db.Add(pending, stuck,
            new NotificationSend { Status = NotificationSendStatus.Processing, CreationTime = T0.AddMinutes(1) },
            new NotificationSend { Status = NotificationSendStatus.Processing, SendStartedAt = T0, CreationTime = T0 });

        var picked = await db.NotificationSends.GetPendingNotificationsAsync(T0, 10);
        var first = await db.NotificationSends.GetPendingNotificationsAsync(T0, 1);

        // Creation minutes 2 and 3 set this order, not the order of Add.
        Assert.Equal(new[] { stuck.Id, pending.Id }, picked.Select(x => x.Id));
        Assert.Equal(stuck.Id, Assert.Single(first).Id);
    }
}
