// Stand-in for the Volo.Abp framework: the repository contract, with the one member src/ overrides.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Volo.Abp.Domain.Repositories;

public interface IRepository<TEntity, TKey>
    where TEntity : class
{
    Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
}
