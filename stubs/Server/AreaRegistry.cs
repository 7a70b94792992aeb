// Each area of the stand-in server is a static class in StandIn.Areas with `public static void Register(StandInServer server)`; all are registered at start.
using System;
using System.Reflection;

namespace StandIn
{
    public static class AreaRegistry
    {
        public static void Register(StandInServer server)
        {
            foreach (Type t in typeof(AreaRegistry).Assembly.GetTypes())
            {
                if (t.Namespace != "StandIn.Areas") continue;
                MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(StandInServer) }, null);
                m?.Invoke(null, new object[] { server });
            }
        }
    }
}
