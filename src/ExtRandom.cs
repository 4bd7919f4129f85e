using System.Collections.Generic;
using UnityEngine;

/// <summary>Random choices over the engine's random numbers.</summary>
public static class ExtRandom<T>
{
    /// <summary>True with probability num/denom.</summary>
    public static bool Chance(int num, int denom)
    {
        return Random.Range(0, denom) < num;
    }

    public static bool SplitChance()
    {
        return Chance(1, 2);
    }

    /// <summary>One of the items, each as likely; the default value when there are none.</summary>
    public static T Choice(T[] items)
    {
        return items.Length == 0 ? default(T) : items[Random.Range(0, items.Length)];
    }

    /// <summary>One of the items, each as likely as its weight is of the total.</summary>
    public static T WeightedChoice(T[] items, int[] weights)
    {
        int total = 0;
        for (int i = 0; i < items.Length; i++)
            total += weights[i];
        int pick = Random.Range(0, total);
        for (int i = 0; i < items.Length; i++)
        {
            pick -= weights[i];
            if (pick < 0)
                return items[i];
        }
        return default(T);
    }

    /// <summary>A copy of the list in random order.</summary>
    public static List<T> Shuffle(List<T> items)
    {
        var result = new List<T>(items);
        for (int i = result.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T t = result[i];
            result[i] = result[j];
            result[j] = t;
        }
        return result;
    }
}
