using System.Collections.Generic;
using System.Linq;
using Evvezo.Utils;
using UnityEngine;

public enum ANALYTIC_MODULE
{
    ALL
}

public static class AnalyticKey
{
    public const string LBAccess = "LB_Access";
    public const string Value = "Value";
    public const string FreeGift = "Free_Gift";
    public const string Index = "Index";
}

public class AnalycticService : SingletonMono<AnalycticService>
{
    public void LogEvent(string eventName, Dictionary<string, object> parameters = null, ANALYTIC_MODULE module = ANALYTIC_MODULE.ALL)
    {
        string line = "[Analytics] " + eventName;
        if (parameters != null)
        {
            line += string.Concat(parameters.Select(pair => " " + pair.Key + "=" + pair.Value));
        }
        Debug.Log(line);
    }
}
