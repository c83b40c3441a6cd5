/*
 * Mirrors five Steam achievements and a dead-zombie counter, and unlocks them from game state.
 * When SteamManager is initialized, OnEnable records the app id and registers the stats-received
 * and stats-stored callbacks. Update retries RequestCurrentStats until it returns true. Once
 * OnuserStatsReceived has loaded achievement states and the DEAD_ZOMBIES stat, Update unlocks any
 * achievement whose condition holds: a public world-completed flag, or at least 10 zombies.
 * Unlocking or calling StoreStats marks the stats dirty, and the next Update uploads the counter
 * and calls StoreStats until that call returns true.
 */
using Steamworks;
using UnityEngine;
using PelvaNix.Scripts;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// ToString of each member is the API name passed to GetAchievement and SetAchievement, so
    /// renaming a member changes which Steam achievement it maps to.
    /// </summary>
    public enum ZPIWAchievement
    {
        LOGRO_MOMOTARO,
        LOGRO_DOROTHY,
        LOGRO_ALICIA,
        LOGRO_BLANCANIEVES,
        LOGRO_ZOMBIES10,
        
    };
    /// <summary>
    /// Local copy of one achievement. Name and description are replaced with Steam display
    /// attributes when GetAchievement succeeds.
    /// </summary>
    public class Achievement_t
    {
        public ZPIWAchievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;
        
        public Achievement_t(ZPIWAchievement achievementID, string name, string des)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = des;
            m_bAchieved =  false;
        }
    }



    public class SteamAchievmentsManager : Singleton<SteamAchievmentsManager>
    {
        /// <summary>
        /// Every ID listed here needs a case in the switch in Update, because the default branch
        /// throws.
        /// </summary>
        private Achievement_t[] m_achievements = new Achievement_t[] {
            new Achievement_t(ZPIWAchievement.LOGRO_MOMOTARO, "Momotaro", "Acaba mundo 1"),
            new Achievement_t(ZPIWAchievement.LOGRO_DOROTHY, "Dorothy", "Acaba mundo 2"),
            new Achievement_t(ZPIWAchievement.LOGRO_ALICIA, "Alicia", "Acaba mundo 3"),
            new Achievement_t(ZPIWAchievement.LOGRO_BLANCANIEVES, "BlancaNieves", "Acaba mundo 4"),
            new Achievement_t(ZPIWAchievement.LOGRO_ZOMBIES10, "10ZombiesMuertos", "Mata 10 zombies")
        };
        
        private CGameID m_gameID;
        
        /// <summary>
        /// While false, Update calls RequestCurrentStats each frame; it becomes true only when that
        /// call returns true.
        /// </summary>
        private bool m_bRequestedStats;
        /// <summary>
        /// Set only by a successful stats-received callback. Until then, Update neither unlocks
        /// achievements nor uploads stats.
        /// </summary>
        private bool m_bStatsValid;
        /// <summary>
        /// Dirty flag, set by UnLockAcchievement or StoreStats and cleared once
        /// SteamUserStats.StoreStats returns true.
        /// </summary>
        private bool m_bStoreStats;
        /// <summary>
        /// Counts kills locally but is overwritten by the DEAD_ZOMBIES value when stats arrive. If
        /// 3 kills are counted before the callback and Steam holds 5, the value becomes 5.
        /// </summary>
        private int m_nTotalZombiesDead;

        /// <summary>
        /// Public flags that other code sets; Update turns each into the matching world
        /// achievement.
        /// </summary>
        public bool m_world1Completed;
        public bool m_world2Completed;
        public bool m_world3Completed;
        public bool m_world4Completed;
        private int m_zombiesMUertosDebugServer;
        

        protected Callback<UserStatsReceived_t> m_UserStatsReceived;
        
        protected Callback<UserStatsStored_t> m_UserStatsStored;
        
        protected Callback<UserAchievementStored_t> m_UserAchievementStored;

        private void OnEnable()
        {
            // Without Steam no callbacks are registered, and Update also returns at once.
            if(!SteamManager.Initialized)
            {
                Debug.LogError("STEAMMANAGER NO SE HA INICIALIZADO");
                return;
            }
            
            Debug.Log("STEAMMANAGER SE HA INICIALIZADO PARA LOS LOGROS");
            
            // The app id is compared with each callback's game id, so results for another app are
            // ignored.
            m_gameID = new CGameID(SteamUtils.GetAppID());
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnuserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            
            // Resetting both flags makes every enable request stats again and wait for a fresh
            // callback.
            m_bRequestedStats = false;
            m_bStatsValid = false;
        }

        

        void Update()
        {
            if (!SteamManager.Initialized)
                return;

            if (!m_bRequestedStats)
            {
                if (!SteamManager.Initialized)
                {
                    m_bRequestedStats = true;
                    return;
                }
                
                Debug.Log("<color=magenta> PIDO LAS ESTADISTICAS</color>");
                // A false return leaves m_bRequestedStats false, so the request is retried next
                // frame.
                bool ret = SteamUserStats.RequestCurrentStats();
                m_bRequestedStats = ret;

                if (ret)
                {
                    Debug.Log("<color=green> EXITO </color>");
                }
                else
                {
                    Debug.Log("<color=red> FRACASO </color>");
                }
            }

            if (!m_bStatsValid)
                return;

            foreach (var achievement in m_achievements)
            {
                // Achievements already unlocked, locally or according to Steam, are skipped every
                // frame.
                if(achievement.m_bAchieved == true)
                    continue;

                switch (achievement.m_eAchievementID)
                {
                    case ZPIWAchievement.LOGRO_MOMOTARO:
                        if (m_world1Completed)
                        {
                            UnLockAcchievement(achievement);
                        }
                        break;
                        
                    case ZPIWAchievement.LOGRO_DOROTHY: 
                        if (m_world2Completed)
                        {
                            UnLockAcchievement(achievement);
                        }
                        break;
                        
                    case ZPIWAchievement.LOGRO_ALICIA:
                        if (m_world3Completed)
                        {
                            UnLockAcchievement(achievement);
                        }
                        break;
                        
                    case ZPIWAchievement.LOGRO_BLANCANIEVES:
                        if (m_world4Completed)
                        {
                            UnLockAcchievement(achievement);
                        }
                        break;
                        
                    case ZPIWAchievement.LOGRO_ZOMBIES10:
                        // The tenth counted kill unlocks this achievement on the next frame with
                        // valid stats.
                        if (m_nTotalZombiesDead >= 10)
                        {
                            UnLockAcchievement(achievement);
                        }
                        break;
                        
                    default:
                        // Any enum member without a case above throws here, on every frame once
                        // stats are valid.
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            
            //ACTUALIZAR VALORES STEAM DB
            if (m_bStoreStats)
            {

                Debug.Log($"<color=yellow> Voy a subir los zombismuertos al serve de steam: </color>{m_nTotalZombiesDead}");
                // The local counter is pushed alongside every store, whatever triggered it.
                bool setStatResult = SteamUserStats.SetStat("DEAD_ZOMBIES",  m_nTotalZombiesDead);
                Debug.Log($"<color=yellow>Set stat Ha sido un exito? </color>{setStatResult}");
                bool result = SteamUserStats.StoreStats();
                Debug.Log($"<color=yellow>STORE STATS Ha sido un exito? </color>{result}");
                
                
                // A false StoreStats return keeps the flag set, so the upload is retried next
                // frame. Success clears it until the next unlock or StoreStats call.
                m_bStoreStats = !result;
            }
        }
        
        
        private void UnLockAcchievement(Achievement_t achievement)
        {
            Debug.Log("<color=yellow>DESBLOQUEO UN LOGROOOO </color>");
            // Marking the achievement locally first keeps Update from unlocking it again; the
            // SetAchievement return value is not checked.
            achievement.m_bAchieved = true;
            SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
            m_bStoreStats = true;
        }
        

        private void OnUserStatsStored(UserStatsStored_t CallBack)
        {
            // Callbacks for other game ids are ignored.
            if ((ulong)m_gameID == CallBack.m_nGameID)
            {
                if (CallBack.m_eResult == EResult.k_EResultOK)
                {
                    Debug.Log("STORE STATS - SUCCES");
                }
                else if (CallBack.m_eResult == EResult.k_EResultInvalidParam)
                {
                    Debug.Log("STORE STATS - some failed to validate");
                    
                    // When Steam rejects some values, a fake successful received callback reloads
                    // achievements and DEAD_ZOMBIES from Steam. This resyncs local state with what
                    // Steam kept.
                    UserStatsReceived_t callback = new UserStatsReceived_t();
                    callback.m_eResult = EResult.k_EResultOK;
                    callback.m_nGameID = (ulong)m_gameID;
                    OnuserStatsReceived(callback);
                }
                else
                {
                    Debug.Log("STORE STATS - FAILED, " + CallBack.m_eResult);
                }
            }
        }
        
        
        private void OnuserStatsReceived(UserStatsReceived_t callBack)
        {
            if (!SteamManager.Initialized)
                return;

            if ((ulong)m_gameID == callBack.m_nGameID)
            {
                if (callBack.m_eResult == EResult.k_EResultOK)
                {
                    Debug.Log("<color=green>*************Recibido stats de steam de ZPIW**********************</color>");
                    // Set before the loop, so Update starts unlocking even if single
                    // GetAchievement calls fail.
                    m_bStatsValid = true;

                    foreach (var achievement in m_achievements)
                    {
                        // Writes Steam's unlocked state straight into the local achievement entry.
                        bool ret = SteamUserStats.GetAchievement(achievement.m_eAchievementID.ToString(), out achievement.m_bAchieved);
                        if (ret)
                        {
                            achievement.m_strName =
                                SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "name");
                            achievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(
                                achievement.m_eAchievementID.ToString(), "desc");
                            Debug.Log($"<color=green> se carga dede la base de datos de steam el logro: </color>{achievement.m_strName} y esta desbloqueado? {achievement.m_bAchieved}");
                        }
                        else
                        {
                            Debug.LogWarning("<color=red>STEAMUSERSTATS.getAChievement failed for Achievement " +
                                             achievement.m_eAchievementID + " is it register in the steam partner site?</color>");
                        }
                    }
                    
                    //VAMOS A PEDIR LOS ZOMBIES MUERTOS
                    Debug.Log($"<color=yellow> Zombiesmuertos ANTES DE GETSTAT: </color>{m_nTotalZombiesDead}");
                    // Replaces the local kill count with Steam's stored value.
                    SteamUserStats.GetStat("DEAD_ZOMBIES", out m_nTotalZombiesDead);
                    Debug.Log($"<color=red> ZOMBIES MUERTOS SEGUN STEAM GETSTAT: </color>{m_nTotalZombiesDead}");
                }
                else
                {
                    Debug.Log("<color=red>!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!RequestStats - failed</color>");

                }
            }
            else
            {
                // Reached when the game id does not match; logs the callback result.
                Debug.Log("<color=red>!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!RequestStats - failed</color>, " + callBack.m_eResult);
            }
        }
        
        
        public void AddDeadZombie()
        {
            // Only the local count changes; nothing is uploaded until an unlock or StoreStats sets
            // m_bStoreStats.
            m_nTotalZombiesDead ++;
        }
        
        public void StoreStats()
        {
            // Requests an upload of the current counter on the next Update, provided stats are
            // valid.
            m_bStoreStats = true;
        }
    }
}
