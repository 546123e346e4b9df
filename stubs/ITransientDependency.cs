// Stand-in for the Verto.Vcp framework: the marker a transient service carries.
namespace Verto.Vcp.DependencyInjection;

public interface ITransientDependency
{
}
