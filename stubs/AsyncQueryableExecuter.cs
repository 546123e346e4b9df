// Stand-in for the Volo.Abp framework: runs a query asynchronously through EF Core.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Volo.Abp.Linq;

public class AsyncQueryableExecuter
{
    public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable, CancellationToken cancellationToken = default)
    {
        return queryable.ToListAsync(cancellationToken);
    }
}
