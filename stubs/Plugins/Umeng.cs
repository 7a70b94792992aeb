// Stand-in for the Umeng analytics SDK: each event is printed instead of being sent.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId) => Engine.Print("[umeng] " + eventId);
        public static void onPause() { }
        public static void onResume() { }
        public static void onKillProcess() { }
    }
}
