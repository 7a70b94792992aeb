// The prefabs of the forest and the quiz whose children the code counts or reads by name: a bubble container with its seven bubbles,
// and the quiz panel's four answer toggles, named 1 to 4 as SubmitAnswer sends them; the pop-ups the code opens start hidden.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static class ForestPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/forest/PaoPao", go =>
            {
                for (int i = 0; i < 7; i++) go.transform.GetChild(i);
            });
            Engine.RegisterPrefab("Prefabs/forest/SHForestPanel", go => Prefab.Hide(go, "EnergyPanel", "AdsPanel", "RulesPanel", "EnergyLogsPanel"));
            Engine.RegisterPrefab("Prefabs/knowledge/SHKnowledgePanel", go =>
            {
                Prefab.Hide(go, "GetEnergyPanel", "RulesPanel");
                Transform choice = go.transform.Find("Knowledge/Choice");
                ToggleGroup group = choice.gameObject.AddComponent<ToggleGroup>();
                for (int i = 1; i <= 4; i++)
                {
                    GameObject answer = new GameObject(i.ToString());
                    answer.transform.SetParent(choice, false);
                    answer.AddComponent<Toggle>().group = group;
                }
            });
        }
    }
}
