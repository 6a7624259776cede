/*
 * Runs a whole-second revive countdown and reports the result through the onDone given to
 * RunCountDown. It passes false when the count reaches zero, and true when a rewarded video
 * finishes, which first stops the countdown. The ad callback is subscribed only while the panel is
 * enabled, so rewards that finish while it is hidden are ignored here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReviveLayerCtrl : MonoBehaviour
{
    [SerializeField] private Text reasonText;
    [SerializeField] private Text countDownText;

    private Action<bool> onDone;
    private Coroutine countDown;
    private WaitForSeconds oneSecond = new WaitForSeconds(1f);

    private void OnEnable()
    {
        AdsService.callbackRewardedVideo += OnVideoRewardFinish;
    }

    private void OnDisable()
    {
        AdsService.callbackRewardedVideo -= OnVideoRewardFinish;
    }

    public void RunCountDown(BallController.StyteDie reason, float seconds, Action<bool> onDone)
    {
        this.onDone = onDone;
        reasonText.text = CyraraLocalization.Instance.GetString(reason == BallController.StyteDie.Obstacle ? 4004 : 4005);
        // Fractional times round up, so 2.3 s shows 3, 2, 1 and then 0.
        countDown = StartCoroutine(IECountDown(Mathf.CeilToInt(seconds)));
    }

    IEnumerator IECountDown(int seconds)
    {
        for (int i = seconds; i > 0; i--)
        {
            countDownText.text = i.ToString();
            yield return oneSecond;
        }
        countDownText.text = "0";
        onDone(false);
    }

    public void OnWatchVideo()
    {
        AdsService.Instance.ShowRewardedVideoAds(TypeReward.Ruby);
    }

    private void OnVideoRewardFinish(TypeReward type)
    {
        StopCoroutine(countDown);
        onDone(true);
    }
}
