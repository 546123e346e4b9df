// Stand-in for the Volo.Abp framework's unit of work: hands out one DbContext, and the caller saves it.
using System.Threading.Tasks;

namespace Volo.Abp.EntityFrameworkCore;

public class SingleDbContextProvider<TDbContext> : IDbContextProvider<TDbContext>
    where TDbContext : IEfCoreDbContext
{
    private readonly TDbContext _dbContext;

    public SingleDbContextProvider(TDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public Task<TDbContext> GetDbContextAsync()
    {
        return Task.FromResult(_dbContext);
    }
}
