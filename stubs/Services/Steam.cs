// Stand-in for Steamworks.NET (Steamworks.SteamAPI, SteamUserStats, SteamFriends) and its SteamManager helper; no Steam client runs here.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    internal static class SteamAPI
    {
        // There is no Steam client on this machine, so the API never starts.
        public static bool Init() => false;
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> set = new HashSet<string>(), stored = new HashSet<string>();
        public static bool SetAchievement(string pchName)
        {
            set.Add(pchName);
            return true;
        }
        public static bool StoreStats()
        {
            stored.UnionWith(set);
            return true;
        }
        // An achievement counts once StoreStats has stored it.
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = stored.Contains(pchName);
            return true;
        }

        // Host: a new game process starts with no achievements.
        internal static void Reset()
        {
            set.Clear();
            stored.Clear();
        }
    }

    public static class SteamFriends
    {
        // No Steam user is signed in here, so the persona has no name.
        public static string GetPersonaName() => "";
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = Steamworks.SteamAPI.Init();
    }
}
