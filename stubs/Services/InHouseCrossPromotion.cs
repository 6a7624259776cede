// Stands in for Evvezo's in-house cross-promotion ads: showing them only writes to the log.
using UnityEngine;

namespace Evvezo.CrossPromotion
{
    public class InHouseCrossPromotion
    {
        public static InHouseCrossPromotion Instance { get; } = new InHouseCrossPromotion();

        public void ShowCrossAds()
        {
            Debug.Log("InHouseCrossPromotion: cross-promotion ads shown");
        }
    }
}
