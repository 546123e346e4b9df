// Stand-in for the Volo.Abp framework: the DbContext contract a module's DbContext interface extends.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Volo.Abp.EntityFrameworkCore;

public interface IEfCoreDbContext
{
    DbSet<TEntity> Set<TEntity>() where TEntity : class;

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
