// Stand-in for Unity 4's UnityEngine.Debug: Log writes a line to the player log (StandIn.Engine.Log).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { StandIn.Engine.Write(message == null ? "Null" : message.ToString()); }
    }
}
