// Stand-in for UnityEngine.Video: the help videos are not streamed here; Play prints the URL it would stream.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public VideoSource source = VideoSource.Url;
        public VideoRenderMode renderMode;
        public VideoClip clip;
        public bool isLooping;
        public bool playOnAwake;
        public Texture texture { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (texture == null) texture = new Texture2D(16, 9) { name = "video" };
            isPlaying = true;
            Engine.Print("[video] play " + url);
        }

        public void Stop()
        {
            if (isPlaying) Engine.Print("[video] stop " + url);
            isPlaying = false;
        }

        public void Pause() => isPlaying = false;
        /// <summary>
        /// This does nothing here, while Unity's Prepare loads the video ahead of playback.
        /// </summary>
        public void Prepare() { }
    }
}
