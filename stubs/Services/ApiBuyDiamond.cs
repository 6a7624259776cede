// Stands in for the game's purchase server: it keeps each device's purchase record in its own memory, for as long as the program runs.
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;

public class ApiBuyDiamond
{
    public enum TypeIap
    {
        GetIap,
        UpdateIap
    }

    // The device is known by its data folder.
    private readonly Dictionary<string, Dictionary<string, bool>> records = new Dictionary<string, Dictionary<string, bool>>();

    public static ApiBuyDiamond Instance { get; } = new ApiBuyDiamond();

    public void GetApiIap(TypeIap type)
    {
        PlayerDataModel playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        if (type == TypeIap.UpdateIap)
        {
            records[Application.persistentDataPath] = new Dictionary<string, bool>(playerData.IapDictionary);
            return;
        }
        Dictionary<string, bool> record;
        if (records.TryGetValue(Application.persistentDataPath, out record))
        {
            foreach (KeyValuePair<string, bool> purchase in record)
            {
                if (purchase.Value)
                {
                    playerData.IapDictionary[purchase.Key] = true;
                }
            }
        }
        Singleton<PlayerDataService>.Instance.SavePlayerData();
    }
}
