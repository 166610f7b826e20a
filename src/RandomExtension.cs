/*
 * Small helpers on Unity's Random: a biased coin, a weighted index and a uniform list item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RandomExtension
{
    public static bool WeightedBool(float chanceOfTrue)
    {
        return Random.Range(0f, 1f) < chanceOfTrue;
    }

    // An index drawn with a probability proportional to its weight; a zero weight is never drawn.
    public static int FitnessProportionateSelection(float[] weights)
    {
        float pick = Random.Range(0f, weights.Sum());
        int selectedIndex = 0;
        for (int index = 0; index < weights.Length; index++)
        {
            if (weights[index] <= 0)
            {
                continue;
            }
            selectedIndex = index;
            // Example: weights {1, 0, 3} sum to 4; with pick 2.5, index 0 fails (2.5 < 1 is false)
            // and pick becomes 1.5, index 1 is skipped, and index 2 is returned.
            if (pick < weights[index])
            {
                break;
            }
            pick -= weights[index];
        }
        return selectedIndex;
    }

    public static T GetRandomItem<T>(this IList<T> list)
    {
        // The integer Range excludes its maximum, so the index stays below Count.
        return list[Random.Range(0, list.Count)];
    }
}
