using System;
using System.Collections.Generic;

namespace Extensions
{
}

/// <summary>
/// Collection helpers for the scripts that do not import System.Linq. Select gives a list, so its
/// ToArray is the list's own.
/// </summary>
public static class CollectionExtensions
{
    public static List<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
    {
        return new List<TResult>(System.Linq.Enumerable.Select(source, selector));
    }

    public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        return System.Linq.Enumerable.Where(source, predicate);
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
            action(item);
    }

    public static T ElementAt<T>(this IEnumerable<T> source, int index)
    {
        return System.Linq.Enumerable.ElementAt(source, index);
    }

    public static int Count<T>(this IEnumerable<T> source)
    {
        return System.Linq.Enumerable.Count(source);
    }

    /// <summary>
    /// Throws InvalidOperationException unless there is exactly one element.
    /// </summary>
    public static T Single<T>(this IEnumerable<T> source)
    {
        return System.Linq.Enumerable.Single(source);
    }

    public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        return System.Linq.Enumerable.Any(source, predicate);
    }

    public static bool IsEmpty<T>(this IEnumerable<T> source)
    {
        return !System.Linq.Enumerable.Any(source);
    }

    public static int IndexOf<T>(this T[] array, T item)
    {
        return Array.IndexOf(array, item);
    }
}
