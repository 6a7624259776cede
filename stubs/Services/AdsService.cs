// Stands in for the ads SDK: a rewarded video counts as watched when the network is reachable.
using System;
using UnityEngine;

public enum TypeReward
{
    Ruby
}

public enum RewardVideoResult
{
    NotAvailable,
    Finished
}

public class AdsService
{
    public static AdsService Instance { get; } = new AdsService();

    public static event Action<TypeReward> callbackRewardedVideo;
    public event Action<RewardVideoResult> OnRequestMessageUI;

    public void ShowRewardedVideoAds(TypeReward type)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            callbackRewardedVideo?.Invoke(type);
        }
        else
        {
            OnRequestMessageUI?.Invoke(RewardVideoResult.NotAvailable);
        }
    }
}
