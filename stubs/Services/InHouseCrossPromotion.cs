// Stands in for the in-house cross-promotion ads service: showing them only writes to the log.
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
