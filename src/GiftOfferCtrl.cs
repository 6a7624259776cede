/*
 * Counts down to the next free diamond gift in a sequence and lets the player claim it when the
 * timer runs out. Awake sets the first deadline. Show keeps that deadline unless a claim has moved
 * to a new gift index, then restarts a once-per-second coroutine that updates the label. When the
 * countdown ends, the coroutine marks the gift claimable and shows its reward. OnClick pays it,
 * advances the index and raises OnGifRewardClaimed. Show does nothing once the index reaches the
 * number of configured gifts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Evvezo.Utils;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GiftOfferCtrl : MonoBehaviour
{
    public Text lbCountDown;
    public GameObject giftIcon;

    /// <summary>
    /// Raised when a countdown ends, passing the remaining seconds, which are zero or below at that
    /// point.
    /// </summary>
    public Action<double> OnGifRewardCanClaim;
    public Action OnGifRewardClaimed;
    
    /// <summary>
    /// A wall-clock deadline, so time spent hidden still counts toward it.
    /// </summary>
    private DateTime targetTime;
    private int currentGiftIndex;
    private ConfigGiftItem currentGiftData;
    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    private bool isCanClaim = false;
    /// <summary>
    /// Index that the current targetTime was set for. A mismatch with currentGiftIndex means a new
    /// deadline is needed.
    /// </summary>
    private int lastGiftIndex = -1;
    
    private void Awake()
    {
        SetUpFirstTime();
    }
    
    private void OnDisable()
    {
        lbCountDown.text = string.Empty;
        Hide();
    }
    
    public void Show()
    {
        // Once every configured gift has been claimed, the panel stays hidden.
        if(currentGiftIndex >= ConfigManager.Instance.configGiftData.count) return;
        
        gameObject.SetActive(true);

        // Kills any running show or hide tween so that a closing animation cannot deactivate the
        // panel after it opens.
        transform.DOKill();
        transform.DOScaleY(1f, 0.7f).SetDelay(0.15f).SetEase(Ease.OutQuart).Play();
        
        // Only a new gift index gets a fresh deadline. Reopening for the same gift keeps the old
        // one, so the wait is not restarted.
        if (IsNeedSetNewTime())
        {
            targetTime = DateTime.Now.AddSeconds(GetCurrentTotalTime());
            lastGiftIndex = currentGiftIndex;
            ShowCountDown();
        }
        else
        {
            ShowCountDown();
        }
    }
    
    public bool IsCanClaim()
    {
        // Checks the clock directly, independent of the isCanClaim flag that the coroutine sets.
        var seconds = (targetTime - DateTime.Now).TotalSeconds;
        
        if (seconds <= 0) return true;
            
        return false;
    }

    public void Hide()
    {
        transform.DOKill();
        // The object is deactivated only after the 0.5 second shrink finishes.
        transform.DOScaleY(0f, 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            gameObject.SetActive(false);
        }).Play();
    }

    private void ShowCountDown()
    {
        isCanClaim = false;
        // Stops any earlier countdown so that only one coroutine updates the label.
        StopAllCoroutines();
        StartCoroutine(IEShowCountDown());    
    }

    private bool IsNeedSetNewTime()
    {
        if (currentGiftIndex == lastGiftIndex) return false;
        return true;
    }
    
    private void SetUpFirstTime()
    {
        targetTime = DateTime.Now.AddSeconds(GetCurrentTotalTime());
        lastGiftIndex = currentGiftIndex;
    }

    private double GetCurrentTotalTime()
    {
        return ConfigManager.Instance.configGiftData.GetTotalTimeByIndex(currentGiftIndex);
    }
    
    private IEnumerator IEShowCountDown()
    {
        lbCountDown.text = string.Empty;
        // Remaining time is read from the clock once, then reduced by one each second. With 90.4
        // seconds left, the label starts at 01:30 and the loop exits after 91 ticks at -0.6. A
        // deadline already past skips the loop, and the gift is claimable at once.
        double totalTime = (targetTime - DateTime.Now).TotalSeconds;
        giftIcon.SetActive(true);
        TimeSpan timeStart = TimeSpan.FromSeconds(totalTime);
        this.lbCountDown.text = string.Format("{0:D2}:{1:D2}", timeStart.Minutes, timeStart.Seconds);

        while (totalTime > 0)
        {
            yield return waitTime;
            totalTime--;
            TimeSpan time = TimeSpan.FromSeconds(totalTime);
            this.lbCountDown.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }
        
        StopCoroutine(IEShowCountDown());

        isCanClaim = true;
        
        if(OnGifRewardCanClaim != null) OnGifRewardCanClaim(totalTime);
        ShowRewardUI();
    }

    private void ShowRewardUI()
    {
        var giftItemData = ConfigManager.Instance.configGiftData.GetGiftItemByIndex(currentGiftIndex);
        giftIcon.SetActive(false);
        this.lbCountDown.text = string.Format("{0} +{1}", CyraraLocalization.Instance.GetString(601), giftItemData.diamondReward);
    }
    
    public void OnClick()
    {
        if (isCanClaim)
        {
            // Cleared first so that a second click cannot pay the same gift twice.
            isCanClaim = false;
            Hide();
            var giftItemData = ConfigManager.Instance.configGiftData.GetGiftItemByIndex(currentGiftIndex);
            PlayerDataService.Instance.AddDiamond(giftItemData.diamondReward, true);
            AnalycticService.Instance.LogEvent(AnalyticKey.FreeGift, new Dictionary<string, object>()
            {
                {AnalyticKey.Index, currentGiftIndex}
            });
            // Advancing the index makes the next Show set a new deadline for the following gift.
            currentGiftIndex++;
            SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
            if(OnGifRewardClaimed != null) OnGifRewardClaimed();
        }
    }
}
