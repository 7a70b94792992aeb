// Stand-in for Unity's Animator, AudioSource, ParticleSystem and IMGUI: they keep their state; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The last state played or trigger set, shown by the console.</summary>
        public string current = "";
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed = 1f;

        public void Play(string stateName) => current = stateName;
        public void Play(string stateName, int layer) => current = stateName;
        public void SetTrigger(string name) { parameters[name] = true; current = name; }
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unlike Unity, nothing plays, so isPlaying stays true after Play until Stop or Pause,
        /// even for a clip that does not loop.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class AudioListener : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class GUIStyle
    {
        public int fontSize;
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    /// <summary>IMGUI: what OnGUI labels would show is kept per frame, so the console can show it.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        internal static readonly List<string> shown = new List<string>();

        public static bool Button(Rect position, string text)
        {
            shown.Add("[" + text + "]");
            // Always false, so an OnGUI button never reports a click in this stub.
            return false;
        }

        public static void Label(Rect position, string text) => shown.Add(text);
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => GUI.shown.Add(text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(default(Rect), text);
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
