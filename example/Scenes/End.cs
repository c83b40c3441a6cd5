// The end scenes: "GameOver" (the continue dialog with its options and countdown, the game-over
// message, the chosen character's suits) and the credits (GameAssets.CreditsSceneName: the staff
// roll, the end texts and the option that goes back to the menu); the boss levels are built in
// Bosses.cs.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.UI.Credits;
using static Example.Scenes;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Maps each scene name to the method that builds it. The game-over and credits builders
        /// are in EndScenes below, and the four boss levels go to BossScenes.
        /// </summary>
        static partial void RegisterEnd()
        {
            SceneManager.StandInRegister("GameOver", EndScenes.BuildGameOver);
            SceneManager.StandInRegister(GameAssets.CreditsSceneName, EndScenes.BuildCredits);
            SceneManager.StandInRegister(GameAssets.PerroLevelName, BossScenes.BuildPerroLevel);
            SceneManager.StandInRegister(GameAssets.LenadorLevelName, BossScenes.BuildLenadorLevel);
            SceneManager.StandInRegister(GameAssets.ReinaLevelName, BossScenes.BuildReinaLevel);
            SceneManager.StandInRegister(GameAssets.PrincipeLevelName, BossScenes.BuildPrincipeLevel);
        }
    }

    /// <summary>Builds the game-over and credits scenes.</summary>
    internal static class EndScenes
    {
        /// <summary>The suit names GameOverManager looks for, in its index order.</summary>
        private static readonly string[] SuitNames =
        {
            "Momotaro_Normal", "Momotaro_Navidad", "Dorothy_Normal", "Dorothy_Halloween", "Dorothy_Navidad",
            "Blancanieves_Normal", "Blancanieves_Halloween", "Blancanieves_Navidad", "Blancanieves_Coneja", "Alicia_Normal",
        };

        /// <summary>
        /// EditorStart runs first, so a scene opened on its own has its services, its cut-scene
        /// bundle and a player 1 character before the stats, save data and player assets below are
        /// handed out. Each group is built under an inactive parent and activated only once its
        /// fields are set, so the components' Awake and OnEnable see a finished graph.
        /// </summary>
        public static void BuildGameOver()
        {
            EditorStart();
            GlobalGameStats stats = GameAssets.GameStats;
            GlobalPersistentData saved = GameAssets.PersistentData;
            PlayerAssets[] players = GameAssets.Players;
            Scenes.AudioManagerObject(GameAssets.GameOverClip);

            // suit[i] is named SuitNames[i], so the array given to manager.m_suits keeps the index
            // order GameOverManager expects. Every suit starts hidden while their parent is
            // activated at once.
            GameObject suits = Inactive("Characters");
            GameObject[] suit = new GameObject[SuitNames.Length];
            for (int i = 0; i < suit.Length; i++)
            {
                suit[i] = Child(suits, SuitNames[i]);
                suit[i].AddComponent<Animator>();
                suit[i].SetActive(false);
            }
            suits.SetActive(true);

            GameObject root = Inactive("GameOverUI");
            // One black fade image, inactive at first, is shared by the game-over message, the Yes
            // option and the manager, which all receive it through GameAssets.Set under the field
            // name "m_fade".
            Image fade = Child(root, "Fade").AddComponent<Image>();
            fade.color = Color.black;
            fade.gameObject.SetActive(false);
            GameObject credits = Child(root, "Credits");
            Text creditsText = Child(credits, "CreditsText").AddComponent<Text>();
            // ScreenEcho prints the credits text to standard output once it holds still.
            creditsText.gameObject.AddComponent<ScreenEcho>();

            GameObject message = Child(root, "GameOverMessage");
            // The message starts inactive. The No option, the countdown and the manager each get
            // this same object, so any of them can bring it up.
            GameOverMessage gameOver = message.AddComponent<GameOverMessage>();
            gameOver.m_gameOverClip = GameAssets.GameOverClip;
            GameAssets.Set(gameOver, "m_globalGameStats", stats);
            GameAssets.Set(gameOver, "m_fade", fade);
            message.SetActive(false);

            // The dialog layer with the continue dialog: Yes and No side by side, the countdown under them.
            GameObject layer = Child(root, "Dialogs");
            GameObject dialog = Child(layer, "ContinueDialog");
            ContinueGameOverDialog continueDialog = dialog.AddComponent<ContinueGameOverDialog>();
            // Every player's input drives the dialog, and its selection restarts each time it is
            // enabled.
            continueDialog.m_playersListened = UINavigationScreen.PlayersList.All;
            continueDialog.m_restartOnEnable = true;
            continueDialog.m_onSetIndexSound = GameAssets.Sound("CambiarOpcion", 0.3f);

            // The Yes option takes player 1's values from players[0] and player 2's from
            // players[1]. Both its arcade and story credit fields point at the same
            // GameAssets.Level.Credits.
            ContinueGameOverYesOption yes = Child(dialog, "Yes").AddComponent<ContinueGameOverYesOption>();
            yes.m_globalGameStats = stats;
            yes.m_flamethrowerAmmoP1 = players[0].FlamethrowerAmmo;
            yes.m_heavyMachinegunAmmoP1 = players[0].HeavyMachinegunAmmo;
            yes.m_grenadeAmmoP1 = players[0].GrenadeAmmo;
            yes.m_currentLivesP1 = players[0].Lives;
            yes.m_flamethrowerAmmoP2 = players[1].FlamethrowerAmmo;
            yes.m_heavyMachinegunAmmoP2 = players[1].HeavyMachinegunAmmo;
            yes.m_grenadeAmmoP2 = players[1].GrenadeAmmo;
            yes.m_currentLivesP2 = players[1].Lives;
            yes.m_creditsArcade = GameAssets.Level.Credits;
            yes.m_creditsHistoria = GameAssets.Level.Credits;
            yes.m_jugadorAparece = GameAssets.PlayerAppearsClip;
            GameAssets.Set(yes, "m_hazDeLuzParticles", Particles(root, "HazDeLuz"));
            GameAssets.Set(yes, "m_humoParticles", Particles(root, "Humo"));
            // The spawn effect object starts inactive and is handed to the Yes option to switch
            // on.
            GameObject born = Child(root, "PlayerNacer");
            born.SetActive(false);
            GameAssets.Set(yes, "m_playerNacerParticles", born);
            GameAssets.Set(yes, "m_fade", fade);
            // Yes, No and the countdown all get the same saved match data,
            // saved.m_matchGameSaveData.
            GameAssets.Set(yes, "m_saveData", saved.m_matchGameSaveData);

            ContinueGameOverNoOption no = Child(dialog, "No").AddComponent<ContinueGameOverNoOption>();
            GameAssets.Set(no, "m_gameOverMessage", message);
            GameAssets.Set(no, "m_globalGameStats", stats);
            GameAssets.Set(no, "m_saveData", saved.m_matchGameSaveData);
            // The option order is Yes at index 0 and No at index 1.
            continueDialog.m_options = new AUIOption[] { yes, no };

            // The countdown's Text carries a ScreenEcho, so each number prints once it has been
            // shown for 0.2 seconds.
            GameObject count = Child(dialog, "Countdown");
            count.AddComponent<Text>();
            ContinueCountdown countdown = count.AddComponent<ContinueCountdown>();
            GameAssets.Set(countdown, "m_gameOverMessage", message);
            GameAssets.Set(countdown, "m_globalGameStats", stats);
            GameAssets.Set(countdown, "m_saveData", saved.m_matchGameSaveData);
            count.AddComponent<ScreenEcho>();
            // The dialog stays hidden until the dialog layer controller on "Dialogs" shows it.
            dialog.SetActive(false);

            GameOverManager manager = root.AddComponent<GameOverManager>();
            manager.m_dialogLayerController = layer.AddComponent<UIDialogLayerController>();
            manager.m_showsScreenOnInit = false;
            manager.m_creditsObject = credits;
            manager.m_globalGameStats = stats;
            // As with the Yes option, both credit fields share the one level Credits value.
            manager.m_creditsArcade = GameAssets.Level.Credits;
            manager.m_creditsHistoria = GameAssets.Level.Credits;
            manager.m_suits = suit;
            GameAssets.Set(manager, "m_gameOverMessage", message);
            GameAssets.Set(manager, "m_fade", fade);
            GameAssets.Set(manager, "m_creditsText", creditsText);
            // Activating the root last starts GameOverManager and everything under it with every
            // field already set.
            root.SetActive(true);
        }

        /// <summary>
        /// Like BuildGameOver, this builds everything under an inactive root and activates it at
        /// the end. The end and continue texts and the continue icon start fully transparent
        /// through Hidden.
        /// </summary>
        public static void BuildCredits()
        {
            EditorStart();
            GlobalGameStats stats = GameAssets.GameStats;
            GlobalPersistentData saved = GameAssets.PersistentData;

            GameObject root = Inactive("CreditsUI");
            CreditsManager manager = root.AddComponent<CreditsManager>();
            manager.m_staffRollText = Child(root, "StaffRoll").AddComponent<Text>();
            manager.m_endText = Hidden(Child(root, "EndText").AddComponent<Text>());
            manager.m_continueText = Hidden(Child(root, "ContinueText").AddComponent<Text>());
            manager.m_continueIcon = Hidden(Child(root, "ContinueIcon").AddComponent<Image>());
            // The staff roll timing and target height, the fade-in length and the pause before the
            // end messages are fixed here.
            manager.m_staffRollDuration = 12f;
            manager.m_staffRollHeightTarget = 2400f;
            manager.m_fadeInDuration = 1f;
            manager.m_endMessagesWait = 1f;
            manager.m_matchGameCurrentScore = saved.m_matchGameCurrentScore;
            manager.m_matchGameMaxIndividualScore = saved.m_matchGameMaxIndividualScore;
            manager.m_matchGameMaxCoopScore = saved.m_matchGameMaxCoopScore;
            manager.m_inMultiplayerMode = stats.m_inMultiplayerMode;
            manager.m_globalGameStats = stats;
            manager.m_matchGameSaveData = saved.m_matchGameSaveData;

            GameObject next = Child(root, "ContinueToLogos");
            next.AddComponent<CanvasGroup>();
            ContinueToLogosSceneOption option = next.AddComponent<ContinueToLogosSceneOption>();
            option.m_globalGameStats = stats;
            // The fade image is transparent and inactive at first.
            option.m_fade = Hidden(Child(root, "Fade").AddComponent<Image>());
            option.m_fade.gameObject.SetActive(false);
            // Three dwarfs, "Enano1" to "Enano3", get the same size and duration limits. Their
            // intervals step by 0.2: 0, 0.2 and 0.4.
            for (int i = 0; i < 3; i++)
            {
                EnanosCreditos dwarf = Child(root, "Enano" + (i + 1)).AddComponent<EnanosCreditos>();
                dwarf.m_heightMax = 1.1f;
                dwarf.m_widthMax = 1.15f;
                dwarf.m_maxDuration = 0.8f;
                dwarf.m_interval = 0.2f * i;
            }
            root.SetActive(true);
        }

        /// <summary>
        /// As the editor starting at this scene: what the run would have brought here from "Logos"
        /// (the object kept through every scene with the save data's manager and the services, the
        /// cut-scene bundle read) and from the level (the character chosen, the level order past
        /// the level).
        /// </summary>
        private static void EditorStart()
        {
            // When Scenes.PersistentServices gives null, nothing below runs, so the stats'
            // character and the level order are left untouched.
            PersistentDataManager data = Scenes.PersistentServices();
            if (data == null)
            {
                return;
            }
            // This runs before the bundle is read and the stats are filled.
            PersistentDataManager.Instance = data;
            Scenes.ReadCutSceneBundle();
            // A character already in the stats is kept. Only an empty one gets
            // GameAssets.Player1Character.
            if (GameAssets.GameStats.m_player1Character == null)
            {
                GameAssets.GameStats.m_player1Character = GameAssets.Player1Character;
            }
            // FindIndex gives the position of the first level scene in the order, or -1 when it is
            // not listed. For example, index 0 makes NextLevelToLoad 1, and -1 makes it 0.
            int level = GameAssets.LevelsOrder.m_levelsInfo.FindIndex(l => l.m_levelName == GameAssets.LevelSceneName);
            GameAssets.LevelsOrder.NextLevelToLoad = level + 1;
            // LastLevelPlayed is always set to 1, whatever the index found.
            GameAssets.LevelsOrder.LastLevelPlayed = 1;
        }

        /// <summary>
        /// Only the alpha is zeroed and the RGB is kept. The same graphic is returned, so a call
        /// can wrap AddComponent inside an assignment.
        /// </summary>
        private static T Hidden<T>(T graphic) where T : Graphic
        {
            Color color = graphic.color;
            color.a = 0f;
            graphic.color = color;
            return graphic;
        }

        /// <summary>
        /// A child named name with a particle system that lasts 5 seconds and loops. MainModule is
        /// a struct, but its setters write through to the system, so changing the local copy takes
        /// effect.
        /// </summary>
        private static ParticleSystem Particles(GameObject parent, string name)
        {
            ParticleSystem particles = Child(parent, name).AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = particles.main;
            main.duration = 5f;
            main.loop = true;
            return particles;
        }
    }

    /// <summary>
    /// The screen, for a text the player reads (the countdown, the credits left, a score): prints it
    /// on standard output once it has changed and held for a fifth of a second, as a reader catches
    /// it (a counting or typing text prints where it stops).
    /// </summary>
    public class ScreenEcho : MonoBehaviour
    {
        /// <summary>
        /// Fetched from the same object on the first LateUpdate.
        /// </summary>
        private Text m_text;
        /// <summary>
        /// The last text printed.
        /// </summary>
        private string m_shown;
        /// <summary>
        /// The text as last read, and from 437 the real time when it last changed.
        /// </summary>
        private string m_seen;
        private float m_seenSince;

        /// <summary>
        /// This runs in LateUpdate, so the text read is the one left after every Update of the
        /// frame.
        /// </summary>
        private void LateUpdate()
        {
            // A ScreenEcho with no Text on its object would fail here on the first LateUpdate.
            m_text = m_text ?? GetComponent<Text>();
            if (m_text.text != m_seen)
            {
                m_seen = m_text.text;
                // realtimeSinceStartup ignores Time.timeScale, so the 0.2-second hold also counts
                // while the game is paused.
                m_seenSince = Time.realtimeSinceStartup;
            }
            // A text prints when it differs from the last one printed, is not empty, and has held
            // for at least 0.2 seconds. For example, if "5" was printed and the text flashes to
            // "6" for a tenth of a second, then returns to "5", nothing new prints.
            if (m_seen != m_shown && m_seen.Length > 0 && Time.realtimeSinceStartup - m_seenSince >= 0.2f)
            {
                m_shown = m_seen;
                // The line is "[screen] ", then the GameObject's name, ": " and the text.
                Console.WriteLine("[screen] " + name + ": " + m_shown);
            }
        }
    }
}
