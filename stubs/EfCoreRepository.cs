// Stand-in for the Volo.Abp framework: the EF Core repository base, handing its work to EF Core.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Linq;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore;

public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>
    where TDbContext : IEfCoreDbContext
    where TEntity : class, IEntity<TKey>
{
    private readonly IDbContextProvider<TDbContext> _dbContextProvider;

    public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
    {
        _dbContextProvider = dbContextProvider;
    }

    protected AsyncQueryableExecuter AsyncExecuter { get; } = new();

    protected Task<TDbContext> GetDbContextAsync()
    {
        return _dbContextProvider.GetDbContextAsync();
    }

    protected async Task<DbSet<TEntity>> GetDbSetAsync()
    {
        return (await GetDbContextAsync()).Set<TEntity>();
    }

    public async Task<IQueryable<TEntity>> GetQueryableAsync()
    {
        return await GetDbSetAsync();
    }

    /// <summary>
    /// A default token stays default in this stub, unlike ABP, whose repository falls back to the
    /// ambient cancellation token provider.
    /// </summary>
    protected CancellationToken GetCancellationToken(CancellationToken preferredValue = default)
    {
        return preferredValue;
    }

    protected virtual void CheckAndSetId(TEntity entity)
    {
        if (entity is IEntity<Guid> guidEntity && guidEntity.Id == Guid.Empty)
        {
            // A random Guid here, whereas ABP draws ids from its IGuidGenerator.
            guidEntity.Id = Guid.NewGuid();
        }
    }

    public virtual async Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var entityArray = entities.ToArray();
        foreach (var entity in entityArray)
        {
            CheckAndSetId(entity);
        }

        var dbContext = await GetDbContextAsync();
        await dbContext.Set<TEntity>().AddRangeAsync(entityArray, cancellationToken);
        if (autoSave)
        {
            await dbContext.SaveChangesAsync(cancellationToken);
        }
    }
}
