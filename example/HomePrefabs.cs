// The prefabs of the home screens and their panels as the code expects them: the parts the code shows only when needed start hidden
// (welcome guide, pop-ups, marquee, mail dot, detail views, item templates, the settings' delete-account confirmation, the grade rules),
// and the old home has its five shortcut entries.
using UnityEngine;

namespace GameStart
{
    public static class HomePrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/goodgruide/SHLiveMainPanel", go => Hide(go, "MenuControlObject/NewPanel", "SearchTipPanel",
                "ActivityTanChuangPanel", "LoadingPanel", "Scroll ViewMain/Viewport/Content/NoticePanel/BGImage/bg", "Top/MessageButton/Tips"));
            Engine.RegisterPrefab("Prefabs/HomePanel", go =>
            {
                Transform hall = go.transform.Find("HallPanel/Scroll View/Viewport/Content");
                for (int i = 0; i < 5; i++) hall.Find("SecondEntrance").GetChild(i);
                Hide(go, "MenuControlObject/NewPanel", "ActivityTanChuangPanel", "HallPanel/Scroll View/Viewport/Content/NoticePanel/BGImage/bg",
                    "HallPanel/Scroll View/Viewport/Content/MessageButton/Tips");
            });
            Engine.RegisterPrefab("Prefabs/MessagePanel", go => Hide(go, "ShowMailObj"));
            Engine.RegisterPrefab("Prefabs/NoticePanel", go => Hide(go, "ContentPanel"));
            Engine.RegisterPrefab("Prefabs/Person/CommonProblemPanel", go => Hide(go, "AnserPanel"));
            Engine.RegisterPrefab("Prefabs/TalveTroHelperPanel", go => Hide(go, "Scroll View/SHHelpItem", "PlayerVideoBox"));
            Engine.RegisterPrefab("Prefabs/PlayerInfoPanel", go => Hide(go, "CleanAccountPanel"));
            Engine.RegisterPrefab("Prefabs/Hall/GradeInterestPanel", go => Hide(go, "CulturePanel"));
        }

        static void Hide(GameObject go, params string[] paths)
        {
            foreach (string p in paths) go.transform.Find(p).gameObject.SetActive(false);
        }
    }
}
