using Evvezo.Utils;

public class ChallengeManager : Singleton<ChallengeManager>
{
    public string GetChallengeDescription(ConfigChallengeItem item)
    {
        return item.description;
    }

    public ConfigChallengeItem GetCurrentChallengeItem()
    {
        int currentId = PlayerDataService.Instance.GetPlayerData().challengeData.currentChallengeId;
        return ConfigManager.Instance.configChallengeData.GetChallengeItemById(currentId + 1);
    }

    public string GetCurrentChallengeName()
    {
        return GetChallengeDescription(GetCurrentChallengeItem());
    }
}
