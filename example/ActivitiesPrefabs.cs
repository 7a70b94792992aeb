// The prefabs of the activity panels (help-free goods, new-player 0-yuan goods, subsidy zone, gift coupons): share choices, confirmations and rules start hidden.
using UnityEngine;

namespace GameStart
{
    public static class ActivitiesPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/FreeGoodsActivityPanel", go => Prefab.Hide(go, "SelectSharePanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/FirstZeroGoodsPanel", go => Prefab.Hide(go, "SelectSharePanel", "IsOpenAppPanel", "IsBuyThisPanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/SubsidyRedGoodsPanel", go => Prefab.Hide(go, "SelectSharePanel", "RulesPanel", "LoadingPanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/SHJToGiftGoodsPanel", go => Prefab.Hide(go, "SelectSharePanel"));
        }
    }
}
