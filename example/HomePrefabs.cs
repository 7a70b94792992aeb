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
            Engine.RegisterPrefab("Prefabs/goodgruide/SHLiveMainPanel", go => Prefab.Hide(go, "MenuControlObject/NewPanel", "SearchTipPanel",
                "ActivityTanChuangPanel", "LoadingPanel", "Scroll ViewMain/Viewport/Content/NoticePanel/BGImage/bg", "Top/MessageButton/Tips"));
            Engine.RegisterPrefab("Prefabs/goodgruide/GoodGuideTJPanel", go => Prefab.Hide(go, "SearchTipPanel"));
            Engine.RegisterPrefab("Prefabs/HomePanel", go =>
            {
                Transform hall = go.transform.Find("HallPanel/Scroll View/Viewport/Content");
                for (int i = 0; i < 5; i++) hall.Find("SecondEntrance").GetChild(i);
                Prefab.Hide(go, "MenuControlObject/NewPanel", "ActivityTanChuangPanel", "HallPanel/Scroll View/Viewport/Content/NoticePanel/BGImage/bg",
                    "HallPanel/Scroll View/Viewport/Content/MessageButton/Tips");
            });
            Engine.RegisterPrefab("Prefabs/MessagePanel", go => Prefab.Hide(go, "ShowMailObj"));
            Engine.RegisterPrefab("Prefabs/NoticePanel", go => Prefab.Hide(go, "ContentPanel"));
            Engine.RegisterPrefab("Prefabs/Person/CommonProblemPanel", go => Prefab.Hide(go, "AnserPanel"));
            Engine.RegisterPrefab("Prefabs/TalveTroHelperPanel", go => Prefab.Hide(go, "Scroll View/SHHelpItem", "PlayerVideoBox"));
            Engine.RegisterPrefab("Prefabs/PlayerInfoPanel", go => Prefab.Hide(go, "CleanAccountPanel"));
            Engine.RegisterPrefab("Prefabs/Hall/GradeInterestPanel", go => Prefab.Hide(go, "CulturePanel"));
        }
    }
}
