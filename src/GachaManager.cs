/*
 * Picks a random index, weighted by the given values, through a cumulative-sum walk.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;

public class GachaManager : Singleton<GachaManager>
{
    int currentValue;
    List<int> options;
    int totalOption;

    [ContextMenu("RunTest")]
    public void RunTest()
    {
        // Logs 100 draws. GetResultGacha sorts weight in place, so the logged index and value
        // follow descending order.
        var weight = new List<int> { 650, 650, 650, 350, 350, 200, 100, 50, 10 };
        var sortedWeight = new List<int> { 1, 10, 510, 0, 350, 200, 100, 50, 10 };

        sortedWeight.Sort((a,b)=>{
            return -1 * a.CompareTo(b);
        });
        for (int i = 0; i < 100; i++)
        {
            int index = GetResultGacha(weight);
            Debug.Log($"{i}. GACHA RESULT INDEX" + index + " VALUE " + weight[index]);
        }
    }
    public int GetResultGacha(List<int> weightList)
    {
        // Lists with fewer than two entries always give index 0.
        if (weightList.Count < 2) return 0;
        // Sorts the caller's list descending in place, so the returned index refers to that sorted
        // order.
        weightList.Sort((a,b)=>{
            return -1 * a.CompareTo(b);
        });
        var result = -1;

        int totalWeight = 0;
        foreach (var item in weightList)
        {
            totalWeight += item;
        }
        // The integer Range excludes totalWeight. For example, {650,350} gives a draw in 0..999:
        // values below 650 return 0, and the rest return 1.
        var random = UnityEngine.Random.Range(0, totalWeight);
        currentValue = random;
        options = weightList;
        totalOption = weightList.Count;
        result = GetResultIndex();
        if (result < 0 || result > weightList.Count)
        {
            Debug.LogError("ERROR GACHA GET INDEX");
        }
        return result;
    }
    /// <summary>
    /// Recurses until the draw is below the running sum of options up to stepCount.
    /// </summary>
    int GetResultIndex(int stepCount = 0)
    {
        if (currentValue < GetOptionValue(stepCount)) return stepCount;
        else return GetResultIndex(stepCount + 1);
    }
    /// <summary>
    /// Returns the sum of options[0..step]. For example, {650,650,650,...} with step 1 gives 1300.
    /// </summary>
    int GetOptionValue(int step)
    {
        int value = 0;
        if (step == 0)
        {
            return options[0];
        }
        for (int i = 0; i < totalOption; i++)
        {
            if (i <= step)
            {
                value += options[i];
            }
            else break;
        }
        return value;
    }
}
