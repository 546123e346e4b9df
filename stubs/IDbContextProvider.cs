// Stand-in for the Verto.Vcp framework: hands a repository the DbContext of the current unit of work.
using System.Threading.Tasks;

namespace Verto.Vcp.EntityFrameworkCore;

public interface IDbContextProvider<TDbContext>
    where TDbContext : IEfCoreDbContext
{
    Task<TDbContext> GetDbContextAsync();
}
