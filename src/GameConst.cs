/*
 * Gathers build identifiers, key strings and event names in one static class so that other code
 * shares the same literal values. Nearly every member is a const, which the compiler copies into
 * each calling assembly. VERSION and BUILD_NUMBER are static readonly instead and are read at run
 * time. SecretKey is the one member with logic: each read goes to GlobalKey, which loads and
 * caches a GameKey prefab on first use. Two static fields, secondAdd and isAuto, are mutable and
 * shared by every caller in the process.
 */
using Evvezo.Utils;
using Ball;
using DefaultNamespace;

public class GameConst
{
    /// <summary>
    /// Static readonly rather than const, so referencing assemblies see the value set when this
    /// class loads, not a copy fixed at their own compile time.
    /// </summary>
    public static readonly string VERSION = "1.3.0";
    public static readonly string BUILD_NUMBER = "1807051517";

    /// <summary>
    /// Exposes the private const isEncypt through a read-only property.
    /// </summary>
    public static bool IsEncypt
    {
        get { return isEncypt; }
    }

    /// <summary>
    /// Not cached here. Each read calls GlobalKey.Instance.GetGlobalKey, so the GlobalKey singleton
    /// must be reachable whenever the key is read.
    /// </summary>
    public static string SecretKey
    {
        get { return GlobalKey.Instance.GetGlobalKey(); }
    }

    public const string unityServiceId = "YOUR_UNITY_SERVICE_ID";
    
    /// <summary>
    /// Full-screen ad event names all share the FullAds_ prefix, and the rewarded-video names below
    /// share VideoAds_.
    /// </summary>
    public const string ADS_GAME_READY = "FullAds_Game_Ready";
    public const string ADS_REQUEST = "FullAds_Request";
    public const string ADS_REQUEST_FAILED = "FullAds_Request_Failed";
    public const string ADS_REQUEST_SUCCESS = "FullAds_Request_Success";
    public const string ADS_BEGIN_SHOW = "FullAds_Show";
    public const string ADS_FINISH = "FullAds_Finish";
    public const string ADS_CLICK = "FullAds_Click";
    public const string ADS_EXPIRED = "FullAds_Expired";

    public const string GAMEPLAY_BUTTON_BONUS = "bonus";
    public const string GAMEPLAY_BUTTON_START = "start"; 
    /// <summary>
    /// Unlike bonus and start, these two values end with an underscore.
    /// </summary>
    public const string GAMEPLAY_BUTTON_SIMPLE = "simple_";
    public const string GAMEPLAY_BUTTON_MULTI = "multi_";

    public const string VIDEOADS_REQUEST = "VideoAds_Request";
    public const string VIDEOADS_REQUEST_FAILED = "VideoAds_Request_Failed";
    public const string VIDEOADS_REQUEST_SUCCESS = "VideoAds_Request_Success";
    public const string VIDEOADS_SHOW = "VideoAds_Show";
    public const string VIDEOADS_SHOW_ERROR = "VideoAds_ShowError";
    public const string VIDEOADS_FINISH = "VideoAds_Finish";
    public const string VIDEOADS_CANCEL = "VideoAds_Cancel";
    public const string VIDEOADS_CLICK = "VideoAds_Click";
    public const string VIDEOADS_EXPIRED = "VideoAds_Expired";
    public const string VIDEOADS_REWARD_TYPE = "VideoAds_RewardType";

    public const string CB_CR_SONGLIST = "CR_SONG_LIST";
    public const string CB_CR_LEADERBOARD = "CR_LEADERBOARD";

    /// <summary>
    /// Short ad network identifiers.
    /// </summary>
    public const string UNITYADS = "unity";
    public const string OGURYADS = "ogury";
    public const string IRONSOURCE = "ironsrc";
    
    /// <summary>
    /// Backing value for IsEncypt. Because it is const, that property always returns true.
    /// </summary>
    private const bool isEncypt = true;
    /// <summary>
    /// Standard Android permission name for reading external storage.
    /// </summary>
    public const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    public const string LocalRankLevel = "LocalRankCache";
    /// <summary>
    /// Composite format string with a single {0} slot for an id.
    /// </summary>
    public const string Link_Graph_Avatar_FB = "https://graph.facebook.com/{0}/picture?type=large";

    /// <summary>
    /// Const false, so any branch on it is fixed when the calling code is compiled.
    /// </summary>
    public const bool BUILD_LIVE = false;
    public const string iconNotify = "notify_icon_small1";
    public const string iconNotifyAlpha = "notify_icon_small_alpha";

    public const string DEVICE_ID_PREF = "cache_id";

    /// <summary>
    /// One preference key per config section, matching the nine Link and Version pairs in
    /// GameConfigs by section name.
    /// </summary>
    public const string PREF_CONFIG_SONGDATA_VERSION = "pref_config_songdata_version";
    public const string PREF_CONFIG_LEVEL_VERSION = "pref_config_level_version";
    public const string PREF_CONFIG_LOCALIZATION_VERSION = "pref_config_localization_version";
    public const string PREF_CONFIG_DAILY_REWARD_VERSION = "pref_config_daily_reward";
    public const string PREF_CONFIG_IAP_DATA_VERSION = "pref_config_iap_data";
    public const string PREF_CONFIG_ROAD_DATA_VERSION = "pref_config_road_data";
    public const string PREF_CONFIG_BALL_DATA_VERSION = "pref_config_ball_data";
    public const string PREF_CONFIG_CHALLENGE_DATA_VERSION = "pref_config_challenge_data";
    public const string PREF_CONFIG_GIFT_DATA_VERSION = "pref_config_gift_data";
    
    
    /// <summary>
    /// Local file names: gameconfig for the main settings, then one per config section, in the same
    /// section order as the preference keys above.
    /// </summary>
    public const string FILE_NAME_LOCAL_CONFIG_MAIN = "gameconfig";
    public const string FILE_NAME_LOCAL_CONFIG_SONGDATA = "configdata";
    public const string FILE_NAME_LOCAL_CONFIG_LEVEL = "configlevel";
    public const string FILE_NAME_LOCAL_CONFIG_LOCALIZATION = "configLocalization";
    public const string FILE_NAME_LOCAL_CONFIG_DAILYREWARD = "configdailyreward";
    public const string FILE_NAME_LOCAL_CONFIG_IAP_DATA = "configIapData";
    public const string FILE_NAME_LOCAL_CONFIG_ROAD_DATA = "configRoadData";
    public const string FILE_NAME_LOCAL_CONFIG_BALL_DATA = "configBallData";
    public const string FILE_NAME_LOCAL_CONFIG_CHALLENGE_DATA = "configChallengeData";
    public const string FILE_NAME_LOCAL_CONFIG_GIFT_DATA = "configGiftData";
    
    /// <summary>
    /// Sits apart from the section files and has no matching preference version key.
    /// </summary>
    public const string FILE_NAME_LOCAL_CONFIG_OPTION = "configOption";

    public const string USER_DATA_ACHIVEMENT = "ArchivementService";
    public const string USER_DATA_DAILYQUEST = "DailyQuestService";
    public const string USER_DATA_PROFILE = "ProfileService";
    public const string USER_LOG_ACTION = "ActionService";
    public const string USER_INBOX_DATA = "InboxService";
    public const string USER_INVITABLE_FRIENDS = "InvitableFriends";
    public const string USER_INVITABLE_FRIENDS_FB_AFTER_PAGING_TOKEN = "AfterPagingToken";
    public const string USER_INVITED_FRIENDS = "InvitedFriends";
   
    public const string LINK_FACEBOOK_APP = "https://applink.example/app";
    public const string APP_ICON_URL = "https://cdn.example/topbillboard.png";

    /// <summary>
    /// These two values end with an underscore, unlike the other preference keys here.
    /// </summary>
    public const string AB_CONTENT_CACHE = "AB_CONTENT_CACHE_";
    public const string AB_CONTENT_VERSION = "AB_CONTENT_VERSION_";

    /// <summary>
    /// Mutable static: one value shared by all code in the process, defaulting to 0.
    /// </summary>
    public static long secondAdd;

    public const string CACHE_THEME_PREF = "CACHE_THEME_PREF";
    /// <summary>
    /// Mutable static like secondAdd, defaulting to false.
    /// </summary>
    public static bool isAuto;
    /// <summary>
    /// Option preference keys, each value equal to its own constant name.
    /// </summary>
    public const string OPTION_SOUND = "OPTION_SOUND";
    public const string OPTION_MUSIC = "OPTION_MUSIC";
    public const string OPTION_LANGUAGE = "OPTION_LANGUAGE";
    public const string PERMISSION_REQUEST = "PERMISSION_REQUEST";
    public const int TUTORIAL_SOND_ID = 11;
    
    //BQ
    public const string PREFER_BQ_FIRST_TIME_FIREBASE = "BQ_FirstTimeFirebase";
    /// <summary>
    /// Counter and total preference keys, each value prefixed BQ_. The three further down use FBQ_
    /// instead.
    /// </summary>
    public const string PREFER_BQ_INCREMENTAL_ADS = "BQ_NumberAds";
    public const string PREFER_BQ_INCREMENTAL_REWARDS = "BQ_NumberRewards";
    public const string PREFER_BQ_INCREMENTAL_IAPLTV = "BQ_NumberIAPLTV";
    public const string PREFER_BQ_INCREMENTAL_SESSION = "BQ_NumberSession";
    public const string PREFER_BQ_INCREMENTAL_SONG_START = "BQ_SongStart";
    public const string PREFER_BQ_INCREMENTAL_SONG_END = "BQ_SongEnd";
    public const string PREFER_BQ_INCREMENTAL_RUBY_RECEIVE = "BQ_RubyReceive";
    public const string PREFER_BQ_REFER_SOURCE = "BQ_ReferSource";
    public const string PREFER_BQ_REFER_CAMPAIGN = "BQ_ReferCampaign";
    public const string PREFER_BQ_TOTAL_TIME = "BQ_TotalTime";
    public const string PREFER_BQ_TIME_PLAY = "BQ_PlayingTime";
    
    //FBQ
    public const string PREFER_FBQ_StartFirst = "FBQ_Start_First";
    public const string PREFER_FBQ_FinishCountDownFirst = "FBQ_FinishSongFirst";
    public const string PREFER_FBQ_ShowResultFirst = "FBQ_ShowResultFirst";
}
