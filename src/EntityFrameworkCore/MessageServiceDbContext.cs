/*
 * The EF Core context over all five entity sets. Its options carry the database provider, so the
 * tests and the example hand it a SQLite connection. Its DbSet properties are what EnsureCreated
 * turns into tables.
 */
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.AppNotifications;
using EvreVex.Vcp.MessageService.Chat;
using EvreVex.Vcp.MessageService.NotificationSends;

namespace EvreVex.Vcp.MessageService.EntityFrameworkCore;

public class MessageServiceDbContext : DbContext, IMessageServiceDbContext
{
    public MessageServiceDbContext(DbContextOptions<MessageServiceDbContext> options)
        : base(options)
    {
    }

    public DbSet<AppNotification> AppNotifications { get; set; }

    public DbSet<AppNotificationUser> AppNotificationUsers { get; set; }

    public DbSet<NotificationSend> NotificationSends { get; set; }

    public DbSet<NotificationSendUser> NotificationSendUsers { get; set; }

    public DbSet<UserChatSetting> UserChatSettings { get; set; }
}
