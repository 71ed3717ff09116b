/*
 * Shares one pool of lists per element type, and the pool's clearing callback returns lists empty
 * for reuse.
 */
using System.Collections.Generic;

internal static class ListPool<T>
{
    private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

    public static List<T> Get()
    {
        return s_ListPool.Get();
    }

    public static void Release(List<T> toRelease)
    {
        s_ListPool.Release(toRelease);
    }
}
