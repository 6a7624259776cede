using System;
using System.Collections.Generic;
using Evvezo.Utils;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

public static class LanguagePackage
{
    public const int BUY_WATCH_VIDEO = 1001;
    public const int BUY_ALL_SONGS = 1002;
    public const int BUY_ALL_SONGS_CONTENT = 1003;
    public const int BUY_ALL_BALLS = 1004;
    public const int BUY_ALL_BALLS_CONTENT = 1005;
    public const int REMOVE_ADS = 1006;
    public const int BUY_FAILED = 1007;
    public const int BUY_SUCCESS = 1008;
    public const int CHALLENGE_COMPLETE_TITLE = 1009;
    public const int CHALLENGE_UNLOCK = 1010;
    public const int CHALLENGE_MAX = 1011;
    public const int CHALLENGE_INFINITY = 1012;
}

public class CyraraLocalization : SingletonMono<CyraraLocalization>
{
    public event Action OnUpdateLocalization;
    public Font currentFont;
    public Font arialFont;
    public TMP_FontAsset currentAssetFont;

    private Dictionary<int, string> strings;

    private void Awake()
    {
        currentFont = new Font();
        arialFont = new Font();
        currentAssetFont = new TMP_FontAsset();
        strings = JsonConvert.DeserializeObject<Dictionary<int, string>>(Resources.Load<TextAsset>(GameConst.FILE_NAME_LOCAL_CONFIG_LOCALIZATION).text);
    }

    public string GetString(int id)
    {
        string value;
        if (strings.TryGetValue(id, out value))
        {
            return value;
        }
        Debug.LogWarning("Missing localization string " + id);
        return string.Empty;
    }
}
