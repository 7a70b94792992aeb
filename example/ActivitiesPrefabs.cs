// The prefabs of the activity panels (help-free goods, new-player 0-yuan goods, subsidy zone, gift coupons): share choices, confirmations and rules start hidden.
using UnityEngine;

namespace GameStart
{
    public static class ActivitiesPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/FreeGoodsActivityPanel", go => Hide(go, "SelectSharePanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/FirstZeroGoodsPanel", go => Hide(go, "SelectSharePanel", "IsOpenAppPanel", "IsBuyThisPanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/SubsidyRedGoodsPanel", go => Hide(go, "SelectSharePanel", "RulesPanel", "LoadingPanel"));
            Engine.RegisterPrefab("Prefabs/goodgruide/SHJToGiftGoodsPanel", go => Hide(go, "SelectSharePanel"));
        }

        static void Hide(GameObject go, params string[] paths)
        {
            foreach (string p in paths) go.transform.Find(p).gameObject.SetActive(false);
        }
    }
}
