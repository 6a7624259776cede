/*
 * Runs the song selection screen and its gift offer button. SetUpUI builds the song scroll view
 * once, sized to the configured song count, and only refreshes it on later enables and on each
 * onSongChange. giftOfferCtrl events show the gift animation with a remaining-time label, or hide
 * it after a claim.
 */
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectSongSceneCtrl : SingletonMono<SelectSongSceneCtrl>
{
    public InfinityScrollView songScrollView;

    [Header("Gift")]
    [SerializeField] private GameObject gifAnim;
    [SerializeField] private GiftOfferCtrl giftOfferCtrl;

    private bool isInitSongScrollView;

    [SerializeField] private Text timeGiftText;
    private float timeCountDown;

    private void OnEnable()
    {
        SetUpUI();

        // These subscriptions are removed one for one in OnDisable.
        Singleton<PlayerDataService>.Instance.onSongChange += OnSongChange;


        giftOfferCtrl.OnGifRewardCanClaim += OnGifRewardCanClaim;
        giftOfferCtrl.OnGifRewardClaimed += OnGifRewardClaimed;
    }

    private void OnDisable()
    {
        Singleton<PlayerDataService>.Instance.onSongChange -= OnSongChange;

        giftOfferCtrl.OnGifRewardCanClaim -= OnGifRewardCanClaim;
        giftOfferCtrl.OnGifRewardClaimed -= OnGifRewardClaimed;
    }

    private void OnSongChange()
    {
        SetUpUI();
    }

    private void SetUpUI()
    {
        ConfigSongData configSong = Singleton<ConfigManager>.Instance.configSongData;

        int countBallInInventory = Singleton<PlayerDataService>.Instance.GetPlayerData().songList.Count;

        SetUpSongScrollView();
    }

    private void SetUpSongScrollView()
    {
        if (!isInitSongScrollView)
        {
            int count = Singleton<ConfigManager>.Instance.configSongData.GetSongData().Count;
            songScrollView.Setup(count);
            songScrollView.InternalReload();

            isInitSongScrollView = true;
        }
        else
        {
            songScrollView.RefreshData();
        }
    }

    private void OnGifRewardCanClaim(double timer)
    {
        gifAnim.SetActive(true);
        // Remaining seconds arrive as a double and are kept as a float.
        timeCountDown = (float)timer;
        TimeCountDown(timeCountDown);
    }

    void TimeCountDown(float timer)
    {
        // Rounded to whole seconds first, so 119.6s shows "2:0".
        timer = Mathf.RoundToInt(timer);
        float min = Mathf.Floor(timer / 60);
        // Seconds are not zero-padded: 65 s shows "1:5".
        float sec = timer % 60;
        timeGiftText.text = string.Format("{0}:{1}", min, sec);
    }

    private void OnGifRewardClaimed()
    {
        // Claiming resets the label to a fixed zero time.
        timeGiftText.text = "00:00";
        gifAnim.SetActive(false);
    }

    public void OnGiftClicked()
    {
        // The gift animation is hidden before the click is forwarded to giftOfferCtrl.
        gifAnim.SetActive(false);
        giftOfferCtrl.OnClick();
    }
}
