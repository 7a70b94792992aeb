// The scenes as Unity would load them: the root objects each scene holds and the components on them, named as the game's code looks them up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("WelcomeScene", WelcomeScene);
            Engine.RegisterScene("LoginScene", () =>
            {
                Root("LoginRoot", typeof(LoginRoot));
                Canvas();
            });
            Engine.RegisterScene("HomeScene", () =>
            {
                Root("HomeRoot", typeof(HomeRoot));
                Canvas();
            });
            Engine.RegisterScene("LoadingScene", () =>
            {
                Root("Loading", typeof(Loading));
                Canvas();
            });
            PetWorldScenes.Register();
            DomesticationScene.Register();
            ForestPrefabs.Register();
            TribePrefabs.Register();
            HomePrefabs.Register();
            TasksPrefabs.Register();
            PetScenes.Register();
            ActivitiesPrefabs.Register();
        }

        static void WelcomeScene()
        {
            Root("WSManager", typeof(WSManager));
            GameObject sdk = Root("SDKManager", typeof(SDKManager), typeof(Example));
            UnityEngine.Object.DontDestroyOnLoad(sdk);
            Root("Welcome", typeof(Welcome));
            Root("UmengAndroidLifeCycleCallBack", typeof(UmengAndroidLifeCycleCallBack));
            Canvas();
        }

        /// <summary>A root object with the given components, added as the scene holds them.</summary>
        public static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            foreach (Type t in components) Engine.AddSceneComponent(go, t);
            return go;
        }

        /// <summary>The scene's canvas with its panel manager (one layer object per PanelLayer).</summary>
        public static GameObject Canvas() => Root("Canvas", typeof(PanelMgr));

        /// <summary>Blank clips for a list the scene fills in the editor.</summary>
        public static List<AudioClip> Clips(int count)
        {
            List<AudioClip> list = new List<AudioClip>();
            for (int i = 0; i < count; i++) list.Add(new AudioClip { name = "clip" + i });
            return list;
        }
    }
}
