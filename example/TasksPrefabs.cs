// The prefabs of the sign-in, activity-center, worker's-blessing and invite-campaign panels: the week's seven day slots; pop-ups start hidden.
using UnityEngine;

namespace GameStart
{
    public static class TasksPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/SignInPanel", go =>
            {
                Transform daily = go.transform.Find("Scroll View/Viewport/Content/Sign/Daily");
                for (int i = 0; i < 7; i++) daily.GetChild(i);
                Prefab.Hide(go, "PrizeTipPanel");
            });
            Engine.RegisterPrefab("Prefabs/WorkPanel", go => Prefab.Hide(go, "GetRewardPanel", "RulesPanel"));
            Engine.RegisterPrefab("Prefabs/WorkerBless/WorkersBlessPanel", go => Prefab.Hide(go, "GetRewardPanel"));
            Engine.RegisterPrefab("Prefabs/laxin/NewPlayerActivitiesPanel", go => Prefab.Hide(go, "SelectSharePanel", "RulesPanel"));
        }
    }
}
