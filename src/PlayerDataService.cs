/*
 * Loads, holds and saves the player's progress as one PlayerDataModel, stored as Newtonsoft JSON
 * under a single PlayerPrefs key. GetPlayerData loads it on first use, or builds and saves a new
 * player when nothing is stored. Mutators change that shared model in place, save when asked, and
 * several raise change events. Game results arrive through the three AddResult methods, which
 * update statistics, diamonds and experience.
 */
using System;
using System.Collections.Generic;
using Evvezo.Utils;
using Newtonsoft.Json;
using UnityEngine;

public class SettingPlayerData
{
    public int song;
    public int ball;
    public int road;
}

public class GameData
{
    public int totalGamePlay;
    public int totalSpinBallGacha;
    public int totalScore;
    public int bestScore;
    public int averageScore;
    public int totalRunScored;
    public int totalDiamond;
    public int totalSwitch;
}

public class ChallengeData
{
    public int currentChallengeId = 1;
}

public class DailyRewardData
{
    public long lastTimeGetReward;
    public int currentDailyReward;
}

public class IapPurchaseData
{
    public bool IsBuySongs;
    public bool IsBuyBalls;
    public bool IsVipPass;
}

public class PlayerDataModel
{
    public SettingPlayerData settingPlayerData = new SettingPlayerData();
    public GameData gameData = new GameData();
    public ChallengeData challengeData = new ChallengeData();
    public DailyRewardData dailyRewardData = new DailyRewardData();
    public IapPurchaseData IapPurchase = new IapPurchaseData();
    public Dictionary<string, bool> IapDictionary = new Dictionary<string, bool>();
    public bool isPremiumGame;
    public List<int> ballList = new List<int>();
    public List<int> roadList = new List<int>();
    public List<int> songList = new List<int>();
    public Dictionary<int, bool> songListPlayed = new Dictionary<int, bool>();
    public int level = 1;
    public int exp;
    public int diamond;
}

public class PlayerDataService : Singleton<PlayerDataService>
{
    private const string PLAYER_DATA_KEY = "PLAYER_DATA";
    private static readonly string[] IAP_IDS =
    {
        "com.evvezo.galaxyrun.removeads", "com.evvezo.galaxyrun.500diamonds", "com.evvezo.galaxyrun.1500diamonds",
        "com.evvezo.galaxyrun.collectionpack", "com.evvezo.galaxyrun.decotionpack", "com.evvezo.galaxyrun.vippass"
    };

    /// <summary>
    /// Null until the first GetPlayerData call; after that every method works on this one cached
    /// model.
    /// </summary>
    private PlayerDataModel playerData;

    public event Action onSongChange;
    public event Action onBallChange;
    public event Action onDiamonChange;
    public event Action onExpChange;
    public event Action onLevelChange;
    public event Action<int, int> onExpChangeReachNewLevel;

    public PlayerDataModel GetPlayerData()
    {
        if (playerData == null)
        {
            string json = PlayerPrefs.GetString(PLAYER_DATA_KEY, string.Empty);
            // A missing key yields the empty default, so a first launch creates a player and saves
            // it at once.
            if (string.IsNullOrEmpty(json))
            {
                playerData = CreateNewPlayer();
                // playerData is set before saving, so the GetPlayerData call inside SavePlayerData
                // returns it rather than looping back here.
                SavePlayerData();
            }
            else
            {
                // Newtonsoft runs the constructor first, so fields absent from an older save keep
                // their initial values, such as level 1.
                playerData = JsonConvert.DeserializeObject<PlayerDataModel>(json);
            }
        }
        return playerData;
    }

    private PlayerDataModel CreateNewPlayer()
    {
        ConfigManager config = ConfigManager.Instance;
        PlayerDataModel data = new PlayerDataModel();
        // The first configured ball, the first configured road and the configured first song
        // become both owned and selected, so ConfigManager and MainGameManager must be ready.
        int ballId = config.configBallData.allBalls[0].id;
        int roadId = config.configRoadData.roadData[0].id;
        int songId = MainGameManager.Instance.mainGameConfigs.FIRST_SONG_ID;
        data.ballList.Add(ballId);
        data.roadList.Add(roadId);
        data.songList.Add(songId);
        data.settingPlayerData.ball = ballId;
        data.settingPlayerData.road = roadId;
        data.settingPlayerData.song = songId;
        data.dailyRewardData.lastTimeGetReward = DateTime.Now.Ticks;
        foreach (string id in IAP_IDS)
        {
            data.IapDictionary[id] = false;
        }
        return data;
    }

    public void SavePlayerData()
    {
        PlayerPrefs.SetString(PLAYER_DATA_KEY, JsonConvert.SerializeObject(GetPlayerData()));
        PlayerPrefs.Save();
    }

    public void SetSong(int id)
    {
        GetPlayerData().settingPlayerData.song = id;
        SavePlayerData();
        onSongChange?.Invoke();
    }

    public void AddDiamond(int amount, bool isSave)
    {
        GetPlayerData().diamond += amount;
        if (isSave)
        {
            SavePlayerData();
        }
        onDiamonChange?.Invoke();
    }

    public void AddExp(int exp, bool isSave, bool isShowLevelUp)
    {
        PlayerDataModel data = GetPlayerData();
        ConfigUserLevel configLevel = ConfigManager.Instance.configUserLevel;
        int oldLevel = data.level;
        data.exp += exp;
        // exp is cumulative and checked against the next level's expTotal up to maxLevel, so one
        // gain can cross several levels. Level 1 at 90 exp gaining 150 reaches 240; with totals of
        // 100, 200 and 300 for levels 2 to 4, it ends at level 3.
        while (data.level < configLevel.maxLevel && data.exp >= configLevel.GetConfigUserByLevel(data.level + 1).expTotal)
        {
            data.level++;
        }
        if (isSave)
        {
            SavePlayerData();
        }
        if (data.level == oldLevel)
        {
            onExpChange?.Invoke();
        }
        else
        {
            // In that example this passes 2 levels gained and 240 - 200 = 40 exp into level 3.
            onExpChangeReachNewLevel?.Invoke(data.level - oldLevel, data.exp - configLevel.GetConfigUserByLevel(data.level).expTotal);
            onLevelChange?.Invoke();
        }
    }

    public void AddBallByGacha(int id, bool isSave)
    {
        PlayerDataModel data = GetPlayerData();
        // A ball already owned is not added twice, but it still becomes the selection.
        if (!data.ballList.Contains(id))
        {
            data.ballList.Add(id);
        }
        data.settingPlayerData.ball = id;
        if (isSave)
        {
            SavePlayerData();
        }
        onBallChange?.Invoke();
    }

    public void AddGachaSpinCount(bool isSave)
    {
        GetPlayerData().gameData.totalSpinBallGacha++;
        if (isSave)
        {
            SavePlayerData();
        }
    }

    public int GetDiamonPerSpin()
    {
        GameConfigs configs = MainGameManager.Instance.mainGameConfigs;
        // Grows linearly with spins done: base 10, step 2 and 5 spins give 10 + 2 * 5 = 20.
        return configs.BASE_DIAMON_REWARD_PER_SPIN + configs.DIAMON_REWARD_PER_SPIN * GetPlayerData().gameData.totalSpinBallGacha;
    }

    public int GetExpPerSpin()
    {
        GameConfigs configs = MainGameManager.Instance.mainGameConfigs;
        return configs.BASE_EXP_REWARD_PER_SPIN + configs.EXP_REWARD_PER_SPIN * GetPlayerData().gameData.totalSpinBallGacha;
    }

    public bool IsUnlockAllBalls()
    {
        List<int> owned = GetPlayerData().ballList;
        // Extra owned ids do not matter, and an empty ball config gives true.
        return ConfigManager.Instance.configBallData.allBalls.TrueForAll(ball => owned.Contains(ball.id));
    }

    public void SetCurrentDailyReward(int value)
    {
        GetPlayerData().dailyRewardData.currentDailyReward = value;
        SavePlayerData();
    }

    public void AddResultTotal(ResultGamePlayData result)
    {
        GameData gameData = GetPlayerData().gameData;
        // A negative diamond result counts as 0 in both totalDiamond and the balance.
        int diamond = Math.Max(0, result.diamond);
        gameData.totalGamePlay++;
        gameData.totalDiamond += diamond;
        gameData.totalSwitch += result.swicthCount;
        gameData.totalScore += result.score;
        // AddDiamond saves the whole model, so the statistics changed above are stored too.
        AddDiamond(diamond, true);
    }

    public void AddResultScore(ResultGamePlayData result)
    {
        GameData gameData = GetPlayerData().gameData;
        // Best score uses the raw score, while experience gets it floored at 0; AddExp's save
        // stores the new best as well.
        gameData.bestScore = Math.Max(gameData.bestScore, result.score);
        AddExp(Math.Max(0, result.score), true, true);
    }

    public void AddResultAverageScore(ResultGamePlayData result)
    {
        GameData gameData = GetPlayerData().gameData;
        gameData.totalRunScored++;
        // Running mean kept as an int: an average of 100 over 2 runs plus a third run of 130 gives
        // round(330 / 3) = 110. Math.Round rounds halves to even, so 10.5 becomes 10.
        gameData.averageScore = (int)Math.Round(((double)gameData.averageScore * (gameData.totalRunScored - 1) + result.score) / gameData.totalRunScored);
        SavePlayerData();
    }
}
