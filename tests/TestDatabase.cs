/*
 * Sets up the database each test uses and disposes of it through the test's using statement. Tests
 * seed rows through Add and query through the repository properties.
 */
using System;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.AppNotifications;
using EvreVex.Vcp.MessageService.Chat;
using EvreVex.Vcp.MessageService.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.NotificationSends;
using Volo.Abp.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.Tests;

/// <summary>
/// An in-memory SQLite database with the five repositories joined over it as the example joins them.
/// </summary>
public sealed class TestDatabase : IDisposable
{
    /// <summary>
    /// A fixed base time, so CreationTime offsets in minutes give a known order.
    /// </summary>
    public static readonly DateTime T0 = new(2026, 1, 1);

    private readonly SqliteConnection _connection = new("Data Source=:memory:");

    public TestDatabase()
    {
        // The connection is opened before the context, since the in-memory database lives only
        // while this connection is open.
        _connection.Open();
        Context = new MessageServiceDbContext(
            new DbContextOptionsBuilder<MessageServiceDbContext>().UseSqlite(_connection).Options);
        Context.Database.EnsureCreated();
        var provider = new SingleDbContextProvider<IMessageServiceDbContext>(Context);
        AppNotifications = new EfCoreAppNotificationRepository(provider);
        AppNotificationUsers = new EfCoreAppNotificationUserRepository(provider);
        ChatSettings = new EfCoreUserChatSettingRepository(provider);
        NotificationSends = new EfCoreNotificationSendRepository(provider);
        NotificationSendUsers = new EfCoreNotificationSendUserRepository(provider);
    }

    public MessageServiceDbContext Context { get; }

    public EfCoreAppNotificationRepository AppNotifications { get; }

    public EfCoreAppNotificationUserRepository AppNotificationUsers { get; }

    public EfCoreUserChatSettingRepository ChatSettings { get; }

    public EfCoreNotificationSendRepository NotificationSends { get; }

    public EfCoreNotificationSendUserRepository NotificationSendUsers { get; }

    public void Add(params object[] entities)
    {
        // Seeds directly through the context and saves at once. The added entities stay tracked by
        // the same context that the repositories use.
        Context.AddRange(entities);
        Context.SaveChanges();
    }

    public void Dispose()
    {
        // The context is disposed before the connection it uses.
        Context.Dispose();
        _connection.Dispose();
    }
}
