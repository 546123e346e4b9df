/*
 * Checks the app notification queries against a fixed T0: which rows count as due or stuck, their
 * order and the maxResult cap, and the Processing listing with and without paging.
 */
using System.Linq;
using System.Threading.Tasks;
using EvreVex.Vcp.MessageService.AppNotifications;
using Xunit;
using static EvreVex.Vcp.MessageService.Tests.TestDatabase;

namespace EvreVex.Vcp.MessageService.Tests;

public class AppNotificationRepositoryTests
{
    [Fact]
    public async Task Picks_pending_and_stuck_processing_notifications_oldest_first_at_most_max_result()
    {
        using var db = new TestDatabase();
        // This row started a minute before the threshold, so it is stuck. The Processing rows with
        // no start and with a start exactly at T0 must be left out, which makes the comparison
        // strict.
        var stuck = new AppNotification { Status = AppNotificationStatus.Processing, SendStartedAt = T0.AddMinutes(-1), CreationTime = T0.AddMinutes(2) };
        var pending = new AppNotification { Status = AppNotificationStatus.Pending, CreationTime = T0.AddMinutes(3) };
        // The rows are added out of creation order, so the expected stuck-then-pending order comes
        // from CreationTime and not from insertion.
        db.Add(pending, stuck,
            new AppNotification { Status = AppNotificationStatus.Processing, CreationTime = T0.AddMinutes(1) },
            new AppNotification { Status = AppNotificationStatus.Processing, SendStartedAt = T0, CreationTime = T0 });

        var picked = await db.AppNotifications.GetPendingNotificationsAsync(T0, 10);
        var first = await db.AppNotifications.GetPendingNotificationsAsync(T0, 1);

        Assert.Equal(new[] { stuck.Id, pending.Id }, picked.Select(x => x.Id));
        Assert.Equal(stuck.Id, Assert.Single(first).Id);
    }

    [Fact]
    public async Task Lists_processing_notifications_all_and_paged_oldest_first()
    {
        using var db = new TestDatabase();
        var newer = new AppNotification { Status = AppNotificationStatus.Processing, CreationTime = T0.AddMinutes(1) };
        var older = new AppNotification { Status = AppNotificationStatus.Processing, CreationTime = T0 };
        db.Add(newer, older, new AppNotification { Status = AppNotificationStatus.Pending });

        var all = await db.AppNotifications.GetProcessingNotificationsAsync();
        var secondPage = await db.AppNotifications.GetProcessingNotificationsAsync(1, 1);

        // Order is ignored for the unpaged list. The paged call skips the older row, which shows
        // that paging runs oldest first.
        Assert.Equal(new[] { newer.Id, older.Id }.Order(), all.Select(x => x.Id).Order());
        Assert.Equal(newer.Id, Assert.Single(secondPage).Id);
    }
}
