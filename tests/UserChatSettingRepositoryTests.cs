/*
 * Checks the chat setting lookup by user: the row found, null for an unknown user, and whether a
 * user has opened IM.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using EvreVex.Vcp.MessageService.Chat;
using Xunit;

namespace EvreVex.Vcp.MessageService.Tests;

public class UserChatSettingRepositoryTests
{
    [Fact]
    public async Task Finds_a_users_setting_untracked_and_null_for_a_user_without_one()
    {
        using var db = new TestDatabase();
        var userId = Guid.NewGuid();
        db.Add(new UserChatSetting { UserId = userId });

        var setting = await db.ChatSettings.FindByUserIdAsync(userId);
        var missing = await db.ChatSettings.FindByUserIdAsync(Guid.NewGuid());
        Assert.Equal(userId, setting.UserId);
        // Editing the returned object and saving leaves the stored UserId unchanged. So
        // FindByUserIdAsync must return an untracked copy rather than the entity that Add still
        // tracks.
        setting.UserId = Guid.NewGuid();
        await db.Context.SaveChangesAsync();

        Assert.Null(missing);
        Assert.Equal(userId, db.Context.UserChatSettings.AsNoTracking().Single().UserId);
    }

    [Fact]
    public async Task Tells_whether_a_user_has_opened_instant_messaging()
    {
        using var db = new TestDatabase();
        var userId = Guid.NewGuid();
        db.Add(new UserChatSetting { UserId = userId });

        // A setting row for the user gives true, and no row gives false.
        Assert.True(await db.ChatSettings.UserHasOpendImAsync(userId));
        Assert.False(await db.ChatSettings.UserHasOpendImAsync(Guid.NewGuid()));
    }
}
