// Stand-in for the Verto.Vcp framework: paging by skip count and page size.
namespace System.Linq;

public static class QueryableExtensions
{
    public static IQueryable<T> PageBy<T>(this IQueryable<T> query, int skipCount, int maxResultCount)
    {
        return query.Skip(skipCount).Take(maxResultCount);
    }
}
