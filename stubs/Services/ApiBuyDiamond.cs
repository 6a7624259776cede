// Stands in for the game's purchase server: it keeps the player's purchase record in its own store (PlayerPrefs key "ApiBuyDiamond").
using System.Collections.Generic;
using Evvezo.Utils;
using Newtonsoft.Json;
using UnityEngine;

public class ApiBuyDiamond
{
    public enum TypeIap
    {
        GetIap,
        UpdateIap
    }

    private const string STORE_KEY = "ApiBuyDiamond";

    public static ApiBuyDiamond Instance { get; } = new ApiBuyDiamond();

    public void GetApiIap(TypeIap type)
    {
        PlayerDataModel playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        if (type == TypeIap.UpdateIap)
        {
            PlayerPrefs.SetString(STORE_KEY, JsonConvert.SerializeObject(playerData.IapDictionary));
            PlayerPrefs.Save();
            return;
        }
        Dictionary<string, bool> record = JsonConvert.DeserializeObject<Dictionary<string, bool>>(PlayerPrefs.GetString(STORE_KEY, "{}"));
        foreach (KeyValuePair<string, bool> purchase in record)
        {
            if (purchase.Value)
            {
                playerData.IapDictionary[purchase.Key] = true;
            }
        }
        Singleton<PlayerDataService>.Instance.SavePlayerData();
    }
}
