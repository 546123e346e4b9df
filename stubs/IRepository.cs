// Stand-in for the Verto.Vcp framework: the repository contract, with the one member src/ overrides.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Verto.Vcp.Domain.Repositories;

public interface IRepository<TEntity, TKey>
    where TEntity : class
{
    Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
}
