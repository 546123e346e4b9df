// Stand-in for the Verto.Vcp framework: the DbContext contract a module's DbContext interface extends.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Verto.Vcp.EntityFrameworkCore;

public interface IEfCoreDbContext
{
    DbSet<TEntity> Set<TEntity>() where TEntity : class;

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
