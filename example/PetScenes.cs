// The pet panels' prefabs where the code reads fixed parts: the cote's four growth-route labels, the toolkit's hidden row templates
// and description box (food tab shown first), the wheel's hidden 5× panel, and the speed-up and evolve pages' fragment slots.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static class PetScenes
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/AnimCotePanel", go =>
            {
                Transform route = go.transform.Find("Scroll View/Viewport/Content/GrowUpRoute");
                foreach (string stage in new[] { "幼崽", "青年", "成年", "神兽" }) route.Find(stage).gameObject.AddComponent<Text>().text = stage;
                Prefab.Hide(go, "CulturePanel");
            });
            Engine.RegisterPrefab("Prefabs/ToolKitPanel", go =>
            {
                Prefab.Hide(go, "bg/ToolItem", "bg/ToolDebrisItem", "bg/Shuoming");
                go.transform.Find("bg/FoodBtn").gameObject.AddComponent<Button>().interactable = false;
            });
            Engine.RegisterPrefab("Prefabs/TurntablePanel", go => Prefab.Hide(go, "DoublePanel"));
            Engine.RegisterPrefab("Prefabs/AnimUpSpeedPanel", go =>
            {
                // a fragment slot for each creature on both pages, named as the fragment's name ends ("碎片-1000101")
                foreach (string page in new[] { "bg/Debris/", "bgevo/Debris/" })
                {
                    foreach (string dog in new[] { "1000101", "1000111", "1000121", "1000131" }) go.transform.Find(page + dog + "/Name").gameObject.AddComponent<Text>().text = dog;
                }
            });
        }
    }
}
