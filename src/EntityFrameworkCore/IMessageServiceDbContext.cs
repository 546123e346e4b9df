/*
 * The contract that repositories ask their provider for, instead of the concrete context.
 */
using Volo.Abp.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.EntityFrameworkCore;

public interface IMessageServiceDbContext : IEfCoreDbContext
{
}
