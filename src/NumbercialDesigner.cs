using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random draws for the game's rules; percentages run from 0 to 100.
/// </summary>
public static class NumbercialDesigner
{
    public static bool probability(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }

    /// <summary>
    /// count distinct numbers from min to max, both included.
    /// </summary>
    public static int[] GetRandomSequence(int min, int max, int count)
    {
        List<int> pool = new List<int>();
        for (int i = min; i <= max; i++)
            pool.Add(i);
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            int index = Random.Range(0, pool.Count);
            result[i] = pool[index];
            pool.RemoveAt(index);
        }
        return result;
    }

    /// <summary>
    /// count distinct numbers from min to max of which exactly fromSource are taken from source.
    /// </summary>
    public static int[] GetRandomSequenceFromNumbers(int min, int max, int count, int fromSource, List<int> source)
    {
        List<int> inside = new List<int>(source);
        List<int> outside = new List<int>();
        for (int i = min; i <= max; i++)
            if (!source.Contains(i))
                outside.Add(i);
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            List<int> pool = i < fromSource ? inside : outside;
            int index = Random.Range(0, pool.Count);
            result[i] = pool[index];
            pool.RemoveAt(index);
        }
        return result;
    }
}
