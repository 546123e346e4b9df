/*
 * Checks the notification send recipient repository: paging and counting a send's Pending
 * recipients oldest first, and listing or counting by status with sorting and paging. Each seed
 * includes a recipient of another send to exercise the NotificationSendId filter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EvreVex.Vcp.MessageService.NotificationSends;
using Xunit;
using static EvreVex.Vcp.MessageService.Tests.TestDatabase;

namespace EvreVex.Vcp.MessageService.Tests;

public class NotificationSendUserRepositoryTests
{
    /// <summary>
    /// Rows never mix across tests, because each test has its own database.
    /// </summary>
    private static readonly Guid SendId = Guid.NewGuid();

    private static NotificationSendUser User(NotificationSendUserStatus status, int minute = 0, Guid? sendId = null)
    {
        return new NotificationSendUser { NotificationSendId = sendId ?? SendId, Status = status, CreationTime = T0.AddMinutes(minute) };
    }

    [Fact]
    public async Task Pages_and_counts_a_sends_pending_recipients_oldest_first()
    {
        using var db = new TestDatabase();
        var second = User(NotificationSendUserStatus.Pending, 1);
        // Pending rows at minutes 2, 0 and 1 are added out of order. The Sending row and the other
        // send's row must not appear.
        db.Add(User(NotificationSendUserStatus.Pending, 2), User(NotificationSendUserStatus.Pending), second,
            User(NotificationSendUserStatus.Sending, 1), User(NotificationSendUserStatus.Pending, 1, Guid.NewGuid()));

        // Skip 1, take 1 over the oldest-first Pending rows yields the minute-1 row.
        var page = await db.NotificationSendUsers.GetPendingByNotificationSendIdAsync(SendId, 1, 1);
        var all = await db.NotificationSendUsers.GetPendingByNotificationSendIdAsync(SendId);

        Assert.Equal(second.Id, Assert.Single(page).Id);
        Assert.Equal(new[] { 0, 1, 2 }, all.Select(x => (x.CreationTime - T0).Minutes));
        Assert.Equal(3, await db.NotificationSendUsers.GetPendingCountAsync(SendId));
    }

    [Fact]
    public async Task Lists_and_counts_recipients_by_status_newest_first_in_pages()
    {
        using var db = new TestDatabase();
        var newest = User(NotificationSendUserStatus.Failed, 2);
        // Two Failed rows at minutes 0 and 2, one Pending row, and another send's row that no
        // result may include.
        db.Add(User(NotificationSendUserStatus.Failed), newest, User(NotificationSendUserStatus.Pending, 1), User(NotificationSendUserStatus.Pending, 3, Guid.NewGuid()));

        var page = await db.NotificationSendUsers.GetListByNotificationSendIdAsync(SendId, NotificationSendUserStatus.Failed, "CreationTime desc", 0, 1);

        Assert.Equal(newest.Id, Assert.Single(page).Id);
        Assert.Equal(2, await db.NotificationSendUsers.GetCountByNotificationSendIdAsync(SendId, NotificationSendUserStatus.Failed));
        Assert.Equal(3, await db.NotificationSendUsers.GetCountByNotificationSendIdAsync(SendId));
        // Status sorting follows the stored enum value, so Pending comes before both Failed rows.
        Assert.Equal(new[] { NotificationSendUserStatus.Pending, NotificationSendUserStatus.Failed, NotificationSendUserStatus.Failed },
            (await db.NotificationSendUsers.GetListByNotificationSendIdAsync(SendId, sorting: "Status")).Select(x => x.Status));
        // Null and blank sorting both give newest first.
        foreach (var sorting in new[] { null, " " })
        {
            var list = await db.NotificationSendUsers.GetListByNotificationSendIdAsync(SendId, sorting: sorting);
            Assert.Equal(new[] { 2, 1, 0 }, list.Select(x => (x.CreationTime - T0).Minutes));
        }
    }
}
