/*
 * Builds an in-memory SQLite database, joins the five repositories over one DbContext, seeds a few
 * rows and prints what each custom query returns for them. All repositories share one provider and
 * so one context, so a row saved through any of them is seen by the others' queries. Rows are
 * saved with autoSave before the queries that read them. The app notification recipients are
 * inserted only after the notification queries, just ahead of the recipient queries.
 */
using System;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.AppNotifications;
using EvreVex.Vcp.MessageService.Chat;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.NotificationSends;
using Volo.Abp.EntityFrameworkCore;

// An in-memory SQLite database exists only while its connection is open. The connection is opened
// before the context is built and, being declared first, is disposed after it.
using var connection = new SqliteConnection("Data Source=:memory:");
connection.Open();
using var dbContext = new MessageServiceDbContext(
    new DbContextOptionsBuilder<MessageServiceDbContext>().UseSqlite(connection).Options);
// EnsureCreated makes the tables from the context's DbSet properties, and every insert below needs
// them.
dbContext.Database.EnsureCreated();
var provider = new SingleDbContextProvider<IMessageServiceDbContext>(dbContext);
var appNotifications = new EfCoreAppNotificationRepository(provider);
var appNotificationUsers = new EfCoreAppNotificationUserRepository(provider);
var chatSettings = new EfCoreUserChatSettingRepository(provider);
var notificationSends = new EfCoreNotificationSendRepository(provider);
var notificationSendUsers = new EfCoreNotificationSendUserRepository(provider);

// A Processing row counts as stuck when its SendStartedAt is earlier than this. The row started an
// hour before it qualifies, and the row started now does not.
var stuckThreshold = DateTime.Now.AddMinutes(-10);
await appNotifications.InsertManyAsync(new[]
{
    new AppNotification { Status = AppNotificationStatus.Pending },
    new AppNotification { Status = AppNotificationStatus.Processing, SendStartedAt = stuckThreshold.AddHours(-1) },
    new AppNotification { Status = AppNotificationStatus.Processing, SendStartedAt = DateTime.Now },
}, autoSave: true);
// The Processing send has no SendStartedAt, which the tests do not treat as stuck, so the pick
// below should list only the Pending send.
await notificationSends.InsertManyAsync(new[]
{
    new NotificationSend { Status = NotificationSendStatus.Pending },
    new NotificationSend { Status = NotificationSendStatus.Processing },
}, autoSave: true);
var userId = Guid.NewGuid();
await chatSettings.InsertManyAsync(new[] { new UserChatSetting { UserId = userId } }, autoSave: true);
var sendId = Guid.NewGuid();
await notificationSendUsers.InsertManyAsync(new[] { NotificationSendUserStatus.Pending, NotificationSendUserStatus.Failed, NotificationSendUserStatus.Pending }
    .Select(status => new NotificationSendUser { NotificationSendId = sendId, Status = status }), autoSave: true);
var appNotificationId = Guid.NewGuid();
// ToList keeps one set of objects, so the Ids that the insert assigns are the ones printed. A lazy
// Select would build fresh recipients with empty Ids on each enumeration.
var recipients = new[] { AppNotificationUserStatus.Pending, AppNotificationUserStatus.Pending, AppNotificationUserStatus.Sending, AppNotificationUserStatus.Success }
    .Select(status => new AppNotificationUser { AppNotificationId = appNotificationId, Status = status }).ToList();

Console.WriteLine($"1. app notifications to send: {string.Join(", ", (await appNotifications.GetPendingNotificationsAsync(stuckThreshold, 10)).Select(x => x.Status))}");
Console.WriteLine($"2. processing: {(await appNotifications.GetProcessingNotificationsAsync()).Count}, first page of 1 started at {(await appNotifications.GetProcessingNotificationsAsync(0, 1)).Single().SendStartedAt}");
await appNotificationUsers.InsertManyAsync(recipients, autoSave: true);
Console.WriteLine($"3. recipients inserted: {dbContext.AppNotificationUsers.AsNoTracking().Count()}, ids: {string.Join(", ", recipients.Select(x => x.Id))}");
// Skip 1, take 1 over the two Pending recipients, oldest first, gives the second of them.
Console.WriteLine($"4. pending recipients, second page of 1: {(await appNotificationUsers.GetPendingByAppNotificationIdAsync(appNotificationId, 1, 1)).Single().Id}");
Console.WriteLine($"5. pending: {await appNotificationUsers.GetPendingCountAsync(appNotificationId)}, pending or sending: {await appNotificationUsers.GetPendingOrSendingCountAsync(appNotificationId)}");
var stats = await appNotificationUsers.GetAppNotificationStatsAsync(appNotificationId);
var statistics = await appNotificationUsers.GetStatisticsByAppNotificationIdAsync(appNotificationId);
// With two Pending, one Sending and one Success recipient, stats should show 2, 1, 1, 0 and a
// total of 4. Statistics count the Success as sent: 1 of 4.
Console.WriteLine($"6. pending {stats.PendingCount}, sending {stats.SendingCount}, success {stats.SuccessCount}, failed {stats.FailedCount}, total {stats.TotalCount}; sent {statistics.SentCount} of {statistics.TotalCount}");
Console.WriteLine($"7. pending listed: {(await appNotificationUsers.GetListByAppNotificationIdAsync(appNotificationId, AppNotificationUserStatus.Pending)).Count}, all counted: {await appNotificationUsers.GetCountByAppNotificationIdAsync(appNotificationId)}");
// A user without a setting yields null, which ?. prints as empty.
Console.WriteLine($"8. chat setting id of the user: {(await chatSettings.FindByUserIdAsync(userId))?.Id}, of another: {(await chatSettings.FindByUserIdAsync(Guid.NewGuid()))?.Id}");
Console.WriteLine($"9. opened IM: the user {await chatSettings.UserHasOpendImAsync(userId)}, another {await chatSettings.UserHasOpendImAsync(Guid.NewGuid())}");
Console.WriteLine($"10. notification sends to send: {string.Join(", ", (await notificationSends.GetPendingNotificationsAsync(stuckThreshold, 10)).Select(x => x.Status))}");
Console.WriteLine($"11. a send's pending recipients: {(await notificationSendUsers.GetPendingByNotificationSendIdAsync(sendId)).Count}, counted: {await notificationSendUsers.GetPendingCountAsync(sendId)}");
Console.WriteLine($"12. a send's failed recipients: {(await notificationSendUsers.GetListByNotificationSendIdAsync(sendId, NotificationSendUserStatus.Failed)).Count}, all counted: {await notificationSendUsers.GetCountByNotificationSendIdAsync(sendId)}");
