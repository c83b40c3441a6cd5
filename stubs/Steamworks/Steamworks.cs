// Stand-in for Steamworks.NET (sign-in service, plain): stats and achievements kept in memory, the game
// language from the STANDIN_STEAM_LANGUAGE environment setting ("english" if unset), and callbacks
// queued by the calls and delivered on EngineLoop.AfterUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>Result codes.</summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    /// <summary>An application id.</summary>
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    /// <summary>A game id built from an application id.</summary>
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    /// <summary>Answer to RequestCurrentStats.</summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Answer to StoreStats.</summary>
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Sent by StoreStats for each achievement set since the last store.</summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
    }

    /// <summary>A registered handler for one kind of callback; keep it referenced.</summary>
    public sealed class Callback<T>
    {
        private readonly Action<T> m_handler;

        private Callback(Action<T> handler)
        {
            m_handler = handler;
        }

        public static Callback<T> Create(Action<T> handler)
        {
            Callback<T> callback = new Callback<T>(handler);
            // Each handler stays registered in a static list until the EngineLoop reset, even if
            // the returned Callback is dropped, and this stub has no Dispose; Steamworks.NET
            // unregisters a Callback when it is disposed or garbage-collected.
            SteamStandIn.Register(typeof(T), value => callback.m_handler((T)value));
            return callback;
        }
    }

    /// <summary>The running application.</summary>
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t(SteamStandIn.AppId);
        }
    }

    /// <summary>The installed game.</summary>
    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            string language = Environment.GetEnvironmentVariable("STANDIN_STEAM_LANGUAGE");
            return string.IsNullOrEmpty(language) ? "english" : language;
        }
    }

    /// <summary>The user's stats and achievements, kept in memory.</summary>
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            SteamStandIn.Post(new UserStatsReceived_t { m_nGameID = SteamStandIn.AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            // A stat that was never set gives 0 and returns true here, whereas Steam returns false
            // for a stat it does not know.
            SteamStandIn.Stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            SteamStandIn.Stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = SteamStandIn.Achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (SteamStandIn.Achieved.Add(name))
            {
                SteamStandIn.Unstored.Add(name);
            }
            return true;
        }

        /// <summary>"name" gives the achievement's id; other keys give an empty string.</summary>
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            // Steam returns the localized display name for "name" and also answers "desc" and
            // "hidden".
            return key == "name" ? name : string.Empty;
        }

        public static bool IndicateAchievementProgress(string name, uint currentProgress, uint maxProgress)
        {
            // No progress notice is shown and nothing is queued here, whereas Steam shows a
            // progress popup.
            return true;
        }

        public static bool StoreStats()
        {
            SteamStandIn.Post(new UserStatsStored_t { m_nGameID = SteamStandIn.AppId, m_eResult = EResult.k_EResultOK });
            foreach (string name in SteamStandIn.Unstored)
            {
                SteamStandIn.Post(new UserAchievementStored_t { m_nGameID = SteamStandIn.AppId, m_rgchAchievementName = name });
            }
            SteamStandIn.Unstored.Clear();
            return true;
        }
    }

    internal static class SteamStandIn
    {
        public const uint AppId = 480;
        public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        public static readonly HashSet<string> Achieved = new HashSet<string>();
        public static readonly List<string> Unstored = new List<string>();
        private static readonly List<KeyValuePair<Type, Action<object>>> s_handlers = new List<KeyValuePair<Type, Action<object>>>();
        private static readonly List<object> s_pending = new List<object>();

        static SteamStandIn()
        {
            EngineLoop.AfterUpdate += Deliver;
            EngineLoop.Resetting += Clear;
        }

        public static void Register(Type type, Action<object> handler)
        {
            s_handlers.Add(new KeyValuePair<Type, Action<object>>(type, handler));
        }

        public static void Post(object callback)
        {
            s_pending.Add(callback);
        }

        private static void Deliver()
        {
            object[] pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (object callback in pending)
            {
                foreach (KeyValuePair<Type, Action<object>> handler in s_handlers.ToArray())
                {
                    if (handler.Key != callback.GetType())
                    {
                        continue;
                    }
                    try
                    {
                        handler.Value(callback);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }
            }
        }

        private static void Clear()
        {
            Stats.Clear();
            Achieved.Clear();
            Unstored.Clear();
            s_handlers.Clear();
            s_pending.Clear();
        }
    }
}
