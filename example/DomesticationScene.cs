// The domestication run game's scene: the camera, the three lanes the player taps, the pet's and the obstacles' places,
// and the prefabs its code looks into (the obstacles, the panels' hidden parts).
using UnityEngine;

namespace GameStart
{
    public static class DomesticationScene
    {
        public static void Register()
        {
            Engine.RegisterScene("DomesticationScene", () =>
            {
                GameObject cam = Scenes.Root("Main Camera");
                cam.tag = "MainCamera";
                cam.transform.position = new Vector3(-10.2f, 3, 2);
                cam.AddComponent<Camera>();
                AudioManager audio = Scenes.Root("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
                audio.clips = Scenes.Clips(5);
                audio.bgClips = Scenes.Clips(4);
                Scenes.Root("BoardPanelManager", typeof(BoardPanelManager));
                // The lanes lie under the track, 1.7 apart on x, where the pet runs to when one is tapped.
                GameObject way = Scenes.Root("PlayWay");
                string[] lanes = { "One", "Two", "Three" };
                for (int i = 0; i < lanes.Length; i++)
                {
                    GameObject lane = new GameObject(lanes[i]);
                    lane.transform.SetParent(way.transform, false);
                    lane.tag = "PlayWay";
                    lane.layer = LayerMask.NameToLayer("dimian");
                    lane.transform.position = new Vector3(-11.9f + 1.7f * i, -1, 15);
                    lane.transform.localScale = new Vector3(1.7f, 0.1f, 30);
                    lane.AddComponent<BoxCollider>();
                }
                Scenes.Root("DomesticationRoot", typeof(DomesticationRoot));
                Scenes.Canvas();
            });

            // An obstacle rolls down its lane on a Rigidbody; it hits the pet's animCollider or another obstacle (tag "ball").
            Engine.RegisterPrefab("Prefabs/Domestication/Ball", go => Obstacle(go, typeof(SphereCollider)));
            Engine.RegisterPrefab("Prefabs/Domestication/Wood", go => Obstacle(go, typeof(BoxCollider)));
            Engine.RegisterPrefab("Prefabs/Domestication/DomesticationPanel", go => Prefab.Hide(go, "FailPanel", "SuccessPanel", "RulesPanel"));
            Engine.RegisterPrefab("Prefabs/Domestication/DomesRankPanel", go => Prefab.Hide(go, "LastRankPrizePanel"));
        }

        static void Obstacle(GameObject go, System.Type collider)
        {
            go.tag = "ball";
            go.AddComponent<BallsContror>();
            go.AddComponent(collider);
            go.AddComponent<Rigidbody>().useGravity = false;
        }
    }
}
