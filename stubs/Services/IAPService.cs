// Stands in for the billing service (store purchases): no store here, so prices are the fallbacks and purchases go unpaid.
using System;

public enum IAP_ITEM
{
    REMOVE_ADS,
    DIAMONDS_500,
    DIAMOND_1500,
    COLLECTION_PACK,
    DECOTION_PACK,
    VIP_PASS
}

public class IAPService
{
    public static IAPService Instance { get; } = new IAPService();

    public bool answerPaid;

    public string GetLocalPriceString(string productId, string fallback)
    {
        return fallback;
    }

    public void BuyItemWithProductID(IAP_ITEM item, Action<bool> onResult)
    {
        onResult(answerPaid);
    }
}
