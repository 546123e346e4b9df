using Verto.Vcp.EntityFrameworkCore;

namespace EvreVex.Vcp.MessageService.EntityFrameworkCore;

public interface IMessageServiceDbContext : IEfCoreDbContext
{
}
