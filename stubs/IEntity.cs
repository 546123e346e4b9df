// Stand-in for the Verto.Vcp framework: an entity with a key, so that a repository can set its Id.
namespace Verto.Vcp.Domain.Entities;

public interface IEntity<TKey>
{
    TKey Id { get; set; }
}
