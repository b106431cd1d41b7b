/*
 * Static forwarding shortcuts to one BepInEx log source. Init must be called before any other
 * member, since each call dereferences the stored source.
 */
using BepInEx.Logging;
using RoR2.ConVar;

namespace InsiderItems
{
    static class Log // logging shortcuts
    {
        internal static ManualLogSource _logSource;

        internal static void Init(ManualLogSource logSource)
        {
            _logSource = logSource;
        }

        internal static void LogDebug(object data) => _logSource.LogDebug(data);
        internal static void LogError(object data) => _logSource.LogError(data);
        internal static void LogFatal(object data) => _logSource.LogFatal(data);
        internal static void LogInfo(object data) => _logSource.LogInfo(data);
        internal static void LogMessage(object data) => _logSource.LogMessage(data);
        internal static void LogWarning(object data) => _logSource.LogWarning(data);
    }
}
