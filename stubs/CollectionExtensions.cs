// Stand-in for the Verto.Vcp framework: the emptiness check on a collection.
namespace System.Collections.Generic;

public static class CollectionExtensions
{
    public static bool IsNullOrEmpty<T>(this ICollection<T> source)
    {
        return source == null || source.Count == 0;
    }
}
