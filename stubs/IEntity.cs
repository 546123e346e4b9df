// Stand-in for the Volo.Abp framework: an entity with a key, so that a repository can set its Id.
namespace Volo.Abp.Domain.Entities;

public interface IEntity<TKey>
{
    TKey Id { get; set; }
}
