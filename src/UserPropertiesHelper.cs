/*
 * Logs the ShowResultFirst analytics event only the first time ShowResultSingle is processed. The
 * same key holds a PlayerPrefs flag, set to 1 before logging, that stops later calls.
 */
using Evvezo.Utils;
using UnityEngine;

namespace Ball
{
    public enum TypeProcessBQ
    {
        ShowResultSingle
    }

    public class UserPropertiesHelper : Singleton<UserPropertiesHelper>
    {
        public void ProcessDataBigQuery(TypeProcessBQ type)
        {
            if (type == TypeProcessBQ.ShowResultSingle && PlayerPrefs.GetInt(GameConst.PREFER_FBQ_ShowResultFirst, 0) == 0)
            {
                PlayerPrefs.SetInt(GameConst.PREFER_FBQ_ShowResultFirst, 1);
                AnalycticService.Instance.LogEvent(GameConst.PREFER_FBQ_ShowResultFirst);
            }
        }
    }
}
