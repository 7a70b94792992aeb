// The domestication run game's scene.
using UnityEngine;

namespace GameStart
{
    public static class DomesticationScene
    {
        public static void Register()
        {
            Engine.RegisterScene("DomesticationScene", () =>
            {
                AudioManager audio = Scenes.Root("AudioManager").GetComponent<AudioManager>();
                audio.clips = Scenes.Clips(5);
                audio.bgClips = Scenes.Clips(4);
                Scenes.Root("BoardPanelManager", typeof(BoardPanelManager));
                Scenes.Root("DomesticationRoot", typeof(DomesticationRoot));
                Scenes.Canvas();
            });
        }
    }
}
