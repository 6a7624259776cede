/*
 * Holds tunable game settings as public fields with default values, so any code that creates an
 * instance starts from these numbers until something overwrites them. Nine config sections each
 * get a Link string and a Version number. The other fields cover reward amounts, ad and revive
 * timing, screen sizes, stamina steps, score values, timing offsets, store display switches and
 * service endpoints. The class has no behaviour and only carries values between the code that
 * fills it and the code that reads it.
 */
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;

public class GameConfigs
{
    /// <summary>
    /// Version of this settings object as a whole, separate from the per-section versions below.
    /// </summary>
    public int version = 1;
    public string StoreOfficalLink = "http://www.studio.example";
    /// <summary>
    /// Each config section is a Link and Version pair, and all nine start with an empty link and
    /// version 1.
    /// </summary>
    public string ConfigSongData_Link = string.Empty;
    public int ConfigSongData_Version = 1;
    public string ConfigUserLevel_Link = string.Empty;
    public int ConfigUserLevel_Version = 1;
    public string ConfigDailyReward_Link = string.Empty;
    public int ConfigDailyReward_Version = 1;
    public string ConfigLocalization_Link = string.Empty;
    public int ConfigLocalization_Version = 1;
    public string ConfigIAPData_Link = string.Empty;
    public int ConfigIAPData_Version = 1;

    public string ConfigRoadData_Link = string.Empty;
    public int ConfigRoadData_Version = 1;

    public string ConfigBallData_Link = string.Empty;
    public int ConfigBallData_Version = 1;

    public string ConfigChallengeData_Link = string.Empty;
    public int ConfigChallengeData_Version = 1;

    public string ConfigGiftData_Link = string.Empty;
    public int ConfigGiftData_Version = 1;


    /// <summary>
    /// Has no initializer, so it starts at 0, unlike the section versions, which start at 1.
    /// </summary>
    public int storeDataVersion;
    //Check log firebase analytics
    public bool ENABLE_LOG_ANALYTICS;
    /// <summary>
    /// Per-spin amounts. The BASE_ pair below defaults to larger values (500 each) than these (40
    /// and 100).
    /// </summary>
    public int DIAMON_REWARD_PER_SPIN = 40;
    public int EXP_REWARD_PER_SPIN = 100;

    public int BASE_DIAMON_REWARD_PER_SPIN = 500;
    public int BASE_EXP_REWARD_PER_SPIN = 500;
    /// <summary>
    /// Starts as an empty array rather than null, so reading Length before anything fills it gives
    /// 0.
    /// </summary>
    public int[] GACHA_MAUNUAL_NEW_USER = new int[0];

    //Appflyer info
    public bool APPFLYER_ENABLE = true;
    public string APPFLYER_ANDROID_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
    public string APPFLYER_IOS_DEV_KEY = string.Empty;
    //Tap Stream info 
    public string TS_ACC_NAME = "your-tapstream-account";
    public string TS_SECRET_SDK = "YOUR_TAPSTREAM_SDK_SECRET";
    public string TS_IDFA_IOS = string.Empty;

    // Config Diamon dropped in video
    public int DIAMOND_VIDEO_REWARD = 50;
    public int DIAMOND_VIDEO_IAP_500 = 500;
    public int DIAMOND_VIDEO_IAP_1500 = 1500;

    //Config ADS 
    public int INTERVAL_ADS_TIME = 3;
    //Config ball die for revive
    public float REVIVE_TIME = 5f;

    // CConfig distance obstacle
    public int OBSTACLE_DISTANCE = 18;

    //RENDER MIDI
    public float MIN_NOTE_SYNC = 0.5f;

    public int REQUIRE_SCORE_NEW_USER = 5;
    public int FIRST_SONG_ID = 1;

    //CONFIG SCREEN RESOLUTION
    public int HD_WIDTH = 640;
    public int HD_HEIGHT = 1136;

    /// <summary>
    /// Both sizes are portrait, with height over width: 640x1136 for HD and 480x854 for SD.
    /// </summary>
    public int SD_WIDTH = 480;
    public int SD_HEIGHT = 854;

    /// <summary>
    /// Stamina step sizes, 20 down and 25 up by default.
    /// </summary>
    public int DOWN_STAMINA = 20;
    public int UP_STAMINA = 25;

    public int ObstacleScore = 5;
    public int DiamondScore = 10;
    
    /// <summary>
    /// Running state rather than a setting: GameOverCtrl reads a TotalScoreGame field through
    /// MainGameManager to fill its score label.
    /// </summary>
    public int TotalScoreGame;
    public bool IsRateUsOpen;

    public float TimeOffSet = -0.028f;
    public float TimeInitGame = 1.7f;
    /// <summary>
    /// Has the same default as MIN_NOTE_SYNC above, but the two are separate fields and can hold
    /// different values.
    /// </summary>
    public float MinSyncNote = 0.5f;

    public int RateUs = 3;
    public bool IsShowContentBuyBall = true;
    public bool IsShowContentBuySong = true;
    public bool IsBuyDiamond;
    /// <summary>
    /// Each endpoint is stored as a full address rather than as a path relative to a shared base.
    /// </summary>
    public string GetIapOfUser = "https://functions.example/getIAPOfUser";
    public string UpdateIapOfUser = "https://functions.example/updateIAPOfUser";
    public string LoginLeaderBoardUrl = "https://functions.example/login";
    public string GetFriendInfoUrl = "https://functions.example/getFrinedInfo";
    public string UpdateUserDataUrl = "https://functions.example/updateUserData";
    public string GetEachSongRankingUrl = "https://functions.example/getEachSongRanking";
    /// <summary>
    /// Initialised empty so callers can add or test entries without a null check.
    /// </summary>
    public List<string> IGNORE_LANGUAGE_LIST = new List<string>();
}
