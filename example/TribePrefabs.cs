// The tribe, wallet and ecosystem panels' prefabs: the children their scripts expect the prefab to hold (avatar slots, amount slots, trend bars) and the pop-ups that start hidden.
using UnityEngine;

namespace GameStart
{
    public static class TribePrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/SHTribePanel", p =>
            {
                for (int i = 0; i < 3; i++) Prefab.Hide(p, "Scroll View/Viewport/Content/MyTribe/Friends/" + i);
                Prefab.Hide(p, "CheckRewardPanel", "GetRewardPanel", "ProfitJSPanel", "RefPanel");
            });
            Engine.RegisterPrefab("Prefabs/Tribe/TribeCashPanel", p => CashPanel(p, 0, 4));
            Engine.RegisterPrefab("Prefabs/WalletPanel", p => CashPanel(p, 1, 6));
            Engine.RegisterPrefab("Prefabs/SHEcosystemPanel", p =>
            {
                for (int i = 0; i < 7; i++) p.transform.Find("Scroll View/Viewport/Content/SHF/Trend/" + i);
            });
        }

        /// <summary>Amount slots named first..first+count-1 under Wallet/Cash, and the hidden confirm pop-up.</summary>
        static void CashPanel(GameObject p, int first, int count)
        {
            for (int i = first; i < first + count; i++) p.transform.Find("Wallet/Cash/" + i);
            Prefab.Hide(p, "CashConfirmPanel");
        }
    }
}
