using System.Collections.Generic;
using System.Linq;
using Evvezo.Utils;
using Newtonsoft.Json;
using UnityEngine;

public enum BALL_LOCK_TYPE
{
    COMMON,
    RARE,
    MYTHICAL,
    LEGENDARY,
    IMMORTAL
}

public class ConfigSongItem
{
    public int id;
    public string songName;
    public float velocity;
    public int themeId;
    public float rotateScale;
    public float rotateFrequency;
}

public class ConfigBallItem
{
    public int id;
    public string name;
    public int type;
    public int ballModelId;
    public int weight;
}

public class ConfigRoadItem
{
    public int id;
    public int roadModelId;
    public int levelUnlock;
}

public class ConfigChallengeItem
{
    public int id;
    public int expReward;
    public string description;
}

public class ConfigGiftItem
{
    public int wait;
    public int diamondReward;
}

public class ConfigDailyRewardItem
{
    public int diamondReward;
}

public class ConfigUserLevelItem
{
    public int level;
    public int expTotal;
}

public class ConfigSongData
{
    public List<ConfigSongItem> songDataList;

    public ConfigSongItem GetSongDataById(int id)
    {
        return songDataList.Find(item => item.id == id);
    }

    public List<ConfigSongItem> GetSongData()
    {
        return songDataList;
    }

    public List<ConfigSongItem> GetSongDataList()
    {
        return songDataList;
    }
}

public class ConfigBallData
{
    public List<ConfigBallItem> allBalls;

    public List<ConfigBallItem> GetAllBalls()
    {
        return allBalls;
    }

    public ConfigBallItem GetBallDataByID(int id)
    {
        return allBalls.Find(item => item.id == id);
    }

    public List<ConfigBallItem> GetGachaBallsRemain()
    {
        List<int> owned = PlayerDataService.Instance.GetPlayerData().ballList;
        return allBalls.Where(item => !owned.Contains(item.id)).OrderByDescending(item => item.weight).ToList();
    }

    public List<ConfigBallItem> GetGachaBallsRemainWithType(BALL_LOCK_TYPE type)
    {
        return GetGachaBallsRemain().FindAll(item => item.type == (int)type);
    }

    public List<int> GetWeightList(List<ConfigBallItem> list)
    {
        return list.ConvertAll(item => item.weight);
    }
}

public class ConfigRoadData
{
    public List<ConfigRoadItem> roadData;

    public int count
    {
        get { return roadData.Count; }
    }

    public ConfigRoadItem GetRoadById(int id)
    {
        return roadData.Find(item => item.id == id);
    }

    public List<ConfigRoadItem> GetRoadData()
    {
        return roadData;
    }
}

public class ConfigChallengeData
{
    public List<ConfigChallengeItem> challengeData;

    public int count
    {
        get { return challengeData.Count; }
    }

    public ConfigChallengeItem GetChallengeItemById(int id)
    {
        return challengeData.Find(item => item.id == id);
    }
}

public class ConfigGiftData
{
    public List<ConfigGiftItem> giftData;

    public int count
    {
        get { return giftData.Count; }
    }

    public int GetTotalTimeByIndex(int index)
    {
        return giftData[index].wait;
    }

    public ConfigGiftItem GetGiftItemByIndex(int index)
    {
        return giftData[index];
    }
}

public class ConfigDailyRewardData
{
    public List<ConfigDailyRewardItem> dailyRewardData;

    public int GetDiamondRewardByDay(int day)
    {
        return dailyRewardData[Mathf.Min(day, dailyRewardData.Count - 1)].diamondReward;
    }
}

public class ConfigUserLevel
{
    public List<ConfigUserLevelItem> levelData;

    public int maxLevel
    {
        get { return levelData[levelData.Count - 1].level; }
    }

    public ConfigUserLevelItem GetConfigUserByLevel(int level)
    {
        return levelData.Find(item => item.level == level) ?? levelData[levelData.Count - 1];
    }
}

public class ConfigManager : Singleton<ConfigManager>
{
    public ConfigSongData configSongData = new ConfigSongData { songDataList = Load<ConfigSongItem>(GameConst.FILE_NAME_LOCAL_CONFIG_SONGDATA) };
    public ConfigBallData configBallData = new ConfigBallData { allBalls = Load<ConfigBallItem>(GameConst.FILE_NAME_LOCAL_CONFIG_BALL_DATA) };
    public ConfigRoadData configRoadData = new ConfigRoadData { roadData = Load<ConfigRoadItem>(GameConst.FILE_NAME_LOCAL_CONFIG_ROAD_DATA) };
    public ConfigChallengeData configChallengeData = new ConfigChallengeData { challengeData = Load<ConfigChallengeItem>(GameConst.FILE_NAME_LOCAL_CONFIG_CHALLENGE_DATA) };
    public ConfigGiftData configGiftData = new ConfigGiftData { giftData = Load<ConfigGiftItem>(GameConst.FILE_NAME_LOCAL_CONFIG_GIFT_DATA) };
    public ConfigDailyRewardData configDailyRewardData = new ConfigDailyRewardData { dailyRewardData = Load<ConfigDailyRewardItem>(GameConst.FILE_NAME_LOCAL_CONFIG_DAILYREWARD) };
    public ConfigUserLevel configUserLevel = new ConfigUserLevel { levelData = Load<ConfigUserLevelItem>(GameConst.FILE_NAME_LOCAL_CONFIG_LEVEL) };

    private static List<T> Load<T>(string fileName)
    {
        return JsonConvert.DeserializeObject<List<T>>(Resources.Load<TextAsset>(fileName).text);
    }
}
