using System.Collections.Generic;

/// <summary>
/// Emptiness checks on the module's lists, arrays and dictionaries; a null one counts as empty.
/// </summary>
public static class CollectionExtensions
{
    public static bool IsEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static bool IsNotEmpty<T>(this ICollection<T> collection)
    {
        return !collection.IsEmpty();
    }
}
