// The pet-world scenes: TalveTroScene (Android and other), TalveTroScene2 (iPhone), both AR, and QuanSheScene (3D).
using UnityEngine;

namespace GameStart
{
    public static class PetWorldScenes
    {
        public static void Register()
        {
            foreach (string name in new[] { "TalveTroScene", "TalveTroScene2", "QuanSheScene" })
            {
                Engine.RegisterScene(name, Build);
            }
        }

        static void Build()
        {
            Scenes.Root("Location");
            Scenes.Root("Other");
            Scenes.Root("MiniCam");
            AudioManager audio = Scenes.Root("AudioManager").GetComponent<AudioManager>();
            audio.clips = Scenes.Clips(5);
            audio.bgClips = Scenes.Clips(4);
            Scenes.Root("BoardPanelManager", typeof(BoardPanelManager));
            Scenes.Root("TalveTroRoot", typeof(TalveTroRoot));
            Scenes.Canvas();
        }
    }
}
