/*
 * Checks the app notification recipient repository against a fresh SQLite database per test:
 * inserting with and without autoSave, paging and counting Pending recipients, per-status
 * statistics, and listing by status with sorting and paging. Each query test seeds a recipient of
 * another notification, so the AppNotificationId filter is exercised. Rows are seeded through
 * TestDatabase.Add, with CreationTime set in whole minutes after T0 to fix the expected order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.AppNotifications;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Xunit;
using static EvreVex.Vcp.MessageService.Tests.TestDatabase;

namespace EvreVex.Vcp.MessageService.Tests;

public class AppNotificationUserRepositoryTests
{
    /// <summary>
    /// Sharing this id does not mix rows, because each test builds its own database.
    /// </summary>
    private static readonly Guid NotificationId = Guid.NewGuid();

    /// <summary>
    /// minute places CreationTime after T0 for order checks, and notificationId defaults to the
    /// shared id.
    /// </summary>
    private static AppNotificationUser User(AppNotificationUserStatus status, int minute = 0, Guid? notificationId = null)
    {
        return new AppNotificationUser { AppNotificationId = notificationId ?? NotificationId, Status = status, CreationTime = T0.AddMinutes(minute) };
    }

    [Fact]
    public async Task Inserts_recipients_with_ids_and_saves_them_with_auto_save()
    {
        using var db = new TestDatabase();
        // The Ids are left empty so the test can see the insert assign them.
        var users = new[] { new AppNotificationUser { AppNotificationId = NotificationId }, new AppNotificationUser { AppNotificationId = NotificationId } };

        await db.AppNotificationUsers.InsertManyAsync(users, autoSave: true);

        Assert.All(users, x => Assert.NotEqual(Guid.Empty, x.Id));
        // AsNoTracking reads the rows back from the database rather than from the context's
        // tracked entities, which proves the save happened.
        Assert.Equal(users.Select(x => x.Id).Order(), db.Context.AppNotificationUsers.AsNoTracking().Select(x => x.Id).AsEnumerable().Order());
    }

    [Fact]
    public async Task Insert_returns_early_on_no_recipients_throws_on_null_and_waits_for_the_save_without_auto_save()
    {
        // This provider has a null context. An empty insert must return before the context is
        // used, and a null list must throw ArgumentNullException.
        var withoutContext = new EfCoreAppNotificationUserRepository(new SingleDbContextProvider<IMessageServiceDbContext>(null));
        await withoutContext.InsertManyAsync(Array.Empty<AppNotificationUser>(), autoSave: true);
        await Assert.ThrowsAsync<ArgumentNullException>(() => withoutContext.InsertManyAsync(null));

        using var db = new TestDatabase();
        // Without autoSave the row is only added to the context, so the database stays empty until
        // SaveChangesAsync runs.
        await db.AppNotificationUsers.InsertManyAsync(new[] { User(AppNotificationUserStatus.Pending) });
        Assert.Equal(0, db.Context.AppNotificationUsers.AsNoTracking().Count());
        await db.Context.SaveChangesAsync();
        Assert.Equal(1, db.Context.AppNotificationUsers.AsNoTracking().Count());
    }

    [Fact]
    public async Task Pages_a_notifications_pending_recipients_oldest_first()
    {
        using var db = new TestDatabase();
        var second = User(AppNotificationUserStatus.Pending, 1);
        // Pending rows at minutes 2, 0 and 1 are seeded out of order. The Sending row and the
        // other notification's Pending row must be filtered out.
        db.Add(User(AppNotificationUserStatus.Pending, 2), User(AppNotificationUserStatus.Pending), second,
            User(AppNotificationUserStatus.Sending, 1), User(AppNotificationUserStatus.Pending, 1, Guid.NewGuid()));

        var page = await db.AppNotificationUsers.GetPendingByAppNotificationIdAsync(NotificationId, 1, 1);
        var all = await db.AppNotificationUsers.GetPendingByAppNotificationIdAsync(NotificationId);

        Assert.Equal(second.Id, Assert.Single(page).Id);
        // TimeSpan.Minutes is only the minute component, which is enough here because every offset
        // is under an hour.
        Assert.Equal(new[] { 0, 1, 2 }, all.Select(x => (x.CreationTime - T0).Minutes));
    }

    [Fact]
    public async Task Counts_pending_and_pending_or_sending_recipients()
    {
        using var db = new TestDatabase();
        // Two Pending and one Sending give counts of 2 and 3. The Success row and the other
        // notification's row count toward neither.
        db.Add(User(AppNotificationUserStatus.Pending), User(AppNotificationUserStatus.Pending), User(AppNotificationUserStatus.Sending),
            User(AppNotificationUserStatus.Success), User(AppNotificationUserStatus.Pending, 0, Guid.NewGuid()));

        Assert.Equal(2, await db.AppNotificationUsers.GetPendingCountAsync(NotificationId));
        Assert.Equal(3, await db.AppNotificationUsers.GetPendingOrSendingCountAsync(NotificationId));
    }

    [Fact]
    public async Task Reports_statistics_with_zero_for_absent_statuses_and_success_as_sent()
    {
        using var db = new TestDatabase();
        db.Add(User(AppNotificationUserStatus.Pending), User(AppNotificationUserStatus.Success), User(AppNotificationUserStatus.Success),
            User(AppNotificationUserStatus.Failed), User(AppNotificationUserStatus.Skipped), User(AppNotificationUserStatus.Pending, 0, Guid.NewGuid()));

        var stats = await db.AppNotificationUsers.GetAppNotificationStatsAsync(NotificationId);
        var statistics = await db.AppNotificationUsers.GetStatisticsByAppNotificationIdAsync(NotificationId);

        // Sending is absent yet reported as 0, and the total of 5 leaves out the other
        // notification's row.
        Assert.Equal((1, 0, 2, 1, 1, 5), (stats.PendingCount, stats.SendingCount, stats.SuccessCount, stats.FailedCount, stats.SkippedCount, stats.TotalCount));
        Assert.Equal((1, 0, 2, 1, 1, 5), (statistics.PendingCount, statistics.SendingCount, statistics.SentCount, statistics.FailedCount, statistics.SkippedCount, statistics.TotalCount));
    }

    [Fact]
    public async Task Lists_and_counts_recipients_by_status_newest_first_in_pages()
    {
        using var db = new TestDatabase();
        var newest = User(AppNotificationUserStatus.Failed, 2);
        db.Add(User(AppNotificationUserStatus.Failed), newest, User(AppNotificationUserStatus.Pending, 1), User(AppNotificationUserStatus.Pending, 3, Guid.NewGuid()));

        // The Failed rows at minutes 0 and 2 are sorted newest first, so the first page of one
        // holds the minute-2 row.
        var page = await db.AppNotificationUsers.GetListByAppNotificationIdAsync(NotificationId, AppNotificationUserStatus.Failed, "CreationTime desc", 0, 1);

        Assert.Equal(newest.Id, Assert.Single(page).Id);
        Assert.Equal(2, await db.AppNotificationUsers.GetCountByAppNotificationIdAsync(NotificationId, AppNotificationUserStatus.Failed));
        Assert.Equal(3, await db.AppNotificationUsers.GetCountByAppNotificationIdAsync(NotificationId));
        // Sorting by Status orders by the stored enum value, so Pending (0) comes before Failed
        // (3).
        Assert.Equal(new[] { AppNotificationUserStatus.Pending, AppNotificationUserStatus.Failed, AppNotificationUserStatus.Failed },
            (await db.AppNotificationUsers.GetListByAppNotificationIdAsync(NotificationId, sorting: "Status")).Select(x => x.Status));
        // Null and whitespace-only sorting both fall back to newest CreationTime first.
        foreach (var sorting in new[] { null, " " })
        {
            var list = await db.AppNotificationUsers.GetListByAppNotificationIdAsync(NotificationId, sorting: sorting);
            Assert.Equal(new[] { 2, 1, 0 }, list.Select(x => (x.CreationTime - T0).Minutes));
        }
    }
}
