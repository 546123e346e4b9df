/*
 * A user's chat setting row, keyed by a long Id.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace EvreVex.Vcp.MessageService.Chat;

public class UserChatSetting : IEntity<long>
{
    public long Id { get; set; }

    public Guid UserId { get; set; }
}
