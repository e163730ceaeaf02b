namespace ZenlaNia.Core.ContentManagement.Shared.Extensions;

public static class ListExtensions
{
    /// <summary>
    /// Moves the entry at from to the gap before the entry that stood at to, in place; to may be
    /// Count for the end. For example, [A, B, C].Move(0, 2) gives [B, A, C].
    /// </summary>
    public static void Move<T>(this List<T> list, int from, int to)
    {
        var item = list[from];
        list.RemoveAt(from);
        list.Insert(to > from ? to - 1 : to, item);
    }

    /// <summary>A new list with item appended.</summary>
    public static List<T> Add<T>(this IEnumerable<T> items, T item) => items.Append(item).ToList();

    /// <summary>A new list without the entry at index.</summary>
    public static List<T> Remove<T>(this IEnumerable<T> items, int index)
    {
        var list = items.ToList();
        list.RemoveAt(index);
        return list;
    }

    /// <summary>A new list with the entries at i and j exchanged.</summary>
    public static List<T> Swap<T>(this IEnumerable<T> items, int i, int j)
    {
        var list = items.ToList();
        (list[i], list[j]) = (list[j], list[i]);
        return list;
    }

    /// <summary>A new list with value at index.</summary>
    public static List<T> Set<T>(this IEnumerable<T> items, int index, T value)
    {
        var list = items.ToList();
        list[index] = value;
        return list;
    }
}
