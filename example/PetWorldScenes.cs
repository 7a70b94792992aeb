// The pet-world scenes: TalveTroScene (Android and other, AR through EasyAR), TalveTroScene2 (iPhone, AR through AR Foundation)
// and QuanSheScene (3D), with the prefabs their code looks into: pets, foods, fragments and the panels' fixed parts.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

namespace GameStart
{
    public static class PetWorldScenes
    {
        /// <summary>
        /// The four pet ids. Each one becomes an "Animals/" prefab registration below and is also
        /// the name of a button child under the main panel's new-player picker, so the two sets of
        /// names stay in step.
        /// </summary>
        static readonly string[] Pets = { "1000101", "1000111", "1000121", "1000131" };

        public static void Register()
        {
            // TalveTroScene, the EasyAR variant: the camera sits at the origin, and the EasyAR
            // setup and surface target roots are handed on to World.
            Engine.RegisterScene("TalveTroScene", () =>
            {
                Camera cam = MainCamera(Scenes.Root("Main Camera"), Vector3.zero);
                GameObject easyAR = Scenes.Root("EasyAR_Setup");
                GameObject surface = Scenes.Root("SurfaceTarget");
                // The ground is a child of the surface target tagged "dimian", placed one unit
                // below the origin.
                Child(surface, "dimian", "dimian").transform.position = new Vector3(0, -1, 0);
                World(cam, easyAR.transform, surface.transform);
            });
            Engine.RegisterScene("TalveTroScene2", () =>
            {
                // TalveTroScene2, the AR Foundation variant: a session, plus an origin carrying
                // the plane and raycast managers.
                Scenes.Root("AR Session", typeof(ARSession));
                GameObject origin = Scenes.Root("AR Session Origin", typeof(ARPlaneManager), typeof(ARRaycastManager));
                // The camera is a child of the session origin, and ARSessionOrigin.camera is then
                // pointed at it.
                Camera cam = MainCamera(Child(origin, "AR Camera"), Vector3.zero);
                origin.AddComponent<ARSessionOrigin>().camera = cam;
                origin.AddComponent<AppController>().spawnPrefeb = Resources.Load<GameObject>("spawnPrefeb");
                GameObject ui = Scenes.Root("ARCanvas");
                // Each ToggleButton call wires the button's click to the script's handler and
                // gives the script the label Text, so the handler can rewrite its own button's
                // label.
                PlaneDetection detection = origin.AddComponent<PlaneDetection>();
                detection.m_TogglePlaneDetectionText = ToggleButton(ui, "PlaneDetectionButton", "禁用平面检测", detection.TogglePlaneDetection);
                PlaneDisplay display = origin.AddComponent<PlaneDisplay>();
                display.m_PlaneDectionText = ToggleButton(ui, "PlaneDisplayButton", "隐藏平面", display.TogglePlaneDisPlay);
                // The latitude, longitude and altitude texts live on the AR canvas but are filled
                // by the GetGPS component on the camera.
                GetGPS gps = cam.gameObject.AddComponent<GetGPS>();
                gps.latText = Child(ui, "Lat").AddComponent<Text>();
                gps.lonText = Child(ui, "Lon").AddComponent<Text>();
                gps.haiba = Child(ui, "Haiba").AddComponent<Text>();
                cam.gameObject.AddComponent<CameraDebug>();
                // This scene and QuanSheScene pass null for both AR transforms; only TalveTroScene
                // gives TalveTroRoot an EasyAR setup and a surface target.
                World(cam, null, null);
            });
            Engine.RegisterScene("QuanSheScene", () =>
            {
                // QuanSheScene, the 3D variant: the camera is one unit up and two back from the
                // origin, and the ground and 交易行 roots are tagged "dimian" and "jiaoyihang".
                Camera cam = MainCamera(Scenes.Root("Main Camera"), new Vector3(0, 1, -2));
                Scenes.Root("dimian").tag = "dimian";
                Scenes.Root("交易行").tag = "jiaoyihang";
                World(cam, null, null);
            });

            // All four pet prefabs share the same Pet setup.
            foreach (string id in Pets) Engine.RegisterPrefab("Animals/" + id, Pet);
            // Food and fragment prefabs only get a tag, "Food" or "Suipian".
            foreach (string id in new[] { "2001001", "2004001" }) Engine.RegisterPrefab("Foods/" + id, go => go.tag = "Food");
            foreach (string id in new[] { "3001", "3002" }) Engine.RegisterPrefab("Suipian/" + id, go => go.tag = "Suipian");
            Engine.RegisterPrefab("Prefabs/SHMainPanel", go =>
            {
                foreach (string id in Pets) go.transform.Find("NewPlayerPanel/NewUserAnim/Anims/" + id).gameObject.AddComponent<Button>();
                // The first pet, the pet picker and the whole new-player panel all start hidden.
                Prefab.Hide(go, "NewPlayerPanel/FirstAnim", "NewPlayerPanel/NewUserAnim", "NewPlayerPanel");
            });
            Engine.RegisterPrefab("Prefabs/TalveTro/SHJYHPanel", go => Prefab.Hide(go, "BuyPanel", "HSPanel"));
        }

        /// <summary>What every pet-world scene holds: where pets, foods and GPS targets go, the small camera of the cote, sound, the
        /// broadcast board, the root script with the scene's camera and AR setup, and the canvas.</summary>
        static void World(Camera cam, Transform easyAR, Transform surface)
        {
            Scenes.Root("Location");
            GameObject other = Scenes.Root("Other");
            GameObject mini = Scenes.Root("MiniCam");
            // The cote's small camera exists from the start but begins inactive.
            Child(mini, "Camera").AddComponent<Camera>().gameObject.SetActive(false);
            AudioManager audio = Scenes.Root("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
            audio.clips = Scenes.Clips(5);
            audio.bgClips = Scenes.Clips(4);
            Scenes.Root("BoardPanelManager", typeof(BoardPanelManager));
            GameObject rootGo = Scenes.Root("TalveTroRoot");
            // TalveTroRoot receives the pet parent, the "Other" root, the scene's camera and the
            // AR transforms, which may be null.
            TalveTroRoot root = rootGo.AddComponent<TalveTroRoot>();
            root.dogTrans = Child(rootGo, "dogTrans").transform;
            root.otherTrans = other.transform;
            root.mainCam = cam;
            root.EasyAR_Setup = easyAR;
            root.SurfaceTarget = surface;
            Scenes.Canvas();
        }

        static Camera MainCamera(GameObject go, Vector3 at)
        {
            // Tags the object as the main camera, places it, adds a Camera and returns it so the
            // scene can wire it into its scripts.
            go.tag = "MainCamera";
            go.transform.position = at;
            return go.AddComponent<Camera>();
        }

        /// <summary>A pet: its body takes the taps, its state shows the hunger and sickness marks.</summary>
        static void Pet(GameObject go)
        {
            go.AddComponent<AnimalAI>();
            // About one lane wide on the run track once the game scales the pet up (3.9×).
            Child(go, "Body", "animCollider").AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            // The hunger and sickness marks start hidden under "State".
            GameObject state = Child(go, "State");
            Child(state, "Emoji_Hunger").SetActive(false);
            Child(state, "Emoji_health").SetActive(false);
        }

        static Text ToggleButton(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onClick)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Button>().onClick.AddListener(onClick);
            Text text = Child(go, "Text").AddComponent<Text>();
            text.text = label;
            return text;
        }

        /// <summary>
        /// Passing false to SetParent keeps the child at zero local offset, so it sits exactly at
        /// its parent. The tag is set only when one is given.
        /// </summary>
        static GameObject Child(GameObject parent, string name, string tag = null)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (tag != null) go.tag = tag;
            return go;
        }
    }
}
