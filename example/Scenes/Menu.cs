// The menu scenes: "MainMenu" (the title, the main dialog and the story, arcade, character and suit,
// level, settings, gallery and exit screens under MainMenuManager) and the cinematic viewer: its menu
// ("CinematicViewer", the name LogosBehaviour loads when its viewer flag is on) and the scene that
// plays the chosen cut-scenes ("CinematicViewerLoading", with DebugCinematicLoader).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Players = Velberen.Plugins.Utils.UINavigationScreen.PlayersList;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers one builder per scene name through SceneManager.StandInRegister. Only
        /// "MainMenu" is written as a literal. The two viewer names are the shared constants that
        /// BuildViewerMenu and BuildViewerPlayer also give to the components that switch between
        /// those two scenes, so a name and its builder cannot drift apart.
        /// </summary>
        static partial void RegisterMenu()
        {
            SceneManager.StandInRegister("MainMenu", MenuScenes.BuildMainMenu);
            SceneManager.StandInRegister(MenuScenes.ViewerMenu, MenuScenes.BuildViewerMenu);
            SceneManager.StandInRegister(MenuScenes.ViewerPlayer, MenuScenes.BuildViewerPlayer);
        }
    }

    /// <summary>Builds the menu scenes.</summary>
    internal static class MenuScenes
    {
        /// <summary>
        /// Scene name of the viewer's menu. BuildViewerPlayer passes it to DebugCinematicLoader as
        /// m_cinematicViewerMenuId, the scene that loader goes back to after playing.
        /// </summary>
        public const string ViewerMenu = "CinematicViewer";
        /// <summary>
        /// Scene name of the cut-scene player. BuildViewerMenu passes it to CinematicViewerPanel as
        /// m_cinematicViewerSceneId, the scene a chosen entry loads.
        /// </summary>
        public const string ViewerPlayer = "CinematicViewerLoading";

        /// <summary>
        /// Character order shared by CharacterModels, CharacterChoice and Gallery. In
        /// CharacterChoice slot i is paired with GameAssets.CharacterSuits[i], so reordering this
        /// array changes which suit state each slot gets. In Gallery, index 0 is the only character
        /// whose model starts active.
        /// </summary>
        private static readonly string[] s_characters = { "Momotaro", "Dorothy", "Blancanieves", "Alicia" };

        /// <summary>The objects several screens share.</summary>
        private sealed class Menu
        {
            public MainMenuManager Manager;
            public Transform Dialogs;
            public FadeTrigger Fade;
            public Image Background;
            public GameObject Zombies, Particles, BackIcon;
            public SelectCharacterObjects Characters;
            /// <summary>
            /// Keys are "{character}_{suit}", filled by CharacterModels and read by CharacterChoice
            /// and Suit. Reading a key that was never added throws KeyNotFoundException.
            /// </summary>
            public Dictionary<string, GameObject> Models = new Dictionary<string, GameObject>();
            public RectTransform MainLeyend;
        }

        // ---- MainMenu ----

        public static void BuildMainMenu()
        {
            // The result of PersistentServices is ignored here, while BuildViewerMenu reads the
            // cut-scene bundle only when that result is non-null. The menu's audio object gets the
            // select, move and back sounds.
            Scenes.PersistentServices();
            Scenes.AudioManagerObject(GameAssets.MenuSelect, GameAssets.MenuMove, GameAssets.MenuBack);
            GlobalGameStats stats = GameAssets.GameStats;

            // The canvas children are created background first and Fade last. Unity UI draws later
            // siblings over earlier ones, so this order sets the layering.
            Menu m = new Menu();
            // Canvas returns an inactive object, and it stays inactive until the last line of this
            // method. Components added to it or its children meanwhile get no Awake or OnEnable
            // until every reference below is set.
            GameObject canvas = Canvas("Canvas");
            m.Background = Ui(canvas.transform, "Background").AddComponent<Image>();
            m.Zombies = Ui(canvas.transform, "Zombies");
            Image zombies = m.Zombies.AddComponent<Image>();
            Image flowers = Ui(canvas.transform, "Flowers").AddComponent<Image>();
            CanvasGroup eyes = Ui(canvas.transform, "ZombiesEyes").AddComponent<CanvasGroup>();
            // The zombies' eyes start fully transparent; the title dialog receives this group as
            // m_backgroundZombiesEyes.
            eyes.alpha = 0f;
            m.Particles = Ui(canvas.transform, "Particles");
            // Starts inactive. ArcadeDialog receives it as m_mainDialogBackIcon.
            m.BackIcon = Ui(canvas.transform, "BackIcon", false);
            // Must run before the two CharacterChoice calls, which read m.Characters and look up
            // m.Models by key.
            m.Characters = CharacterModels(canvas.transform, m.Models);
            // The manager is added before any screen is built because PlayersMode and
            // CharacterChoice copy m.Manager into their components.
            m.Manager = canvas.AddComponent<MainMenuManager>();
            m.Dialogs = Ui(canvas.transform, "DialogLayer").transform;
            GameObject panels = Ui(canvas.transform, "PanelLayer");
            // The fade's Image and FadeTrigger share one object. The same FadeTrigger is handed to
            // the manager, the story option, the confirm panel, the character and suit options and
            // the level slots.
            m.Fade = Ui(canvas.transform, "Fade").AddComponent<Image>().gameObject.AddComponent<FadeTrigger>();

            // The name "BienvenidaDialog" is also the manager's m_initialScreenName below; both
            // strings must match for the menu to open on this screen.
            BienvenidaDialog title = Dialog<BienvenidaDialog>(m.Dialogs, "BienvenidaDialog", Players.All);
            title.gameObject.AddComponent<CanvasGroup>();
            GameAssets.Set(title, "m_backgroundZombies", zombies);
            GameAssets.Set(title, "m_backgroundFlowers", flowers);
            GameAssets.Set(title, "m_backgroundZombiesEyes", eyes);
            // The "PressToStart" group is a child of the title dialog, not of the canvas.
            GameAssets.Set(title, "m_pressToStart", Ui(title.transform, "PressToStart").AddComponent<CanvasGroup>());
            title.m_onPressedAnySound = GameAssets.MenuPressStart;
            // An empty array, not null, since the title screen has no options of its own.
            title.m_options = new AUIOption[0];
            ZPIWLogoBehaviour logo = Ui(title.transform, "Logo").AddComponent<Image>().gameObject.AddComponent<ZPIWLogoBehaviour>();
            // A bare Sprite object that has only its name set.
            logo.m_japaneseLogo = new Sprite { name = "LogoJapanese" };
            logo.m_currentLanguage = GameAssets.CurrentLanguage;

            // MainDialog must come before SuitsAnnouncement, which adds its checker to the main
            // dialog's object, and before LevelChoice, which reads m.MainLeyend set inside
            // MainDialog.
            MainDialog main = MainDialog(m);
            SuitsAnnouncement(m, main);
            ArcadeDialog arcade = Arcade(m);
            // Player 1's and player 2's character dialogs. Both are created before the wait dialog
            // so the links can run both ways.
            SelectCharacterDialog first = CharacterChoice(m, 1, arcade);
            SelectCharacterDialog second = CharacterChoice(m, 2, arcade);
            WaitToSecondPlayerDialog wait = Dialog<WaitToSecondPlayerDialog>(m.Dialogs, "WaitToSecondPlayerDialog", Players.All);
            wait.m_overlay = Ui(wait.transform, "Overlay", false);
            wait.m_globalGameStats = stats;
            // The wait dialog points back to player 1's dialog, and both character dialogs point
            // to the wait dialog. This is a loop of references that can only be closed once all
            // three exist.
            wait.m_initialSelectCharacterDialog = first;
            wait.m_options = new AUIOption[0];
            first.m_waitToSecondPlayerDialog = wait;
            second.m_waitToSecondPlayerDialog = wait;
            LevelChoice(m);
            Settings(m);
            Gallery(m);
            // The confirm panel goes on the panel layer, not the dialog layer, unlike every other
            // screen here.
            ConfirmHistoria(m, panels.transform);

            MainMenuManager manager = m.Manager;
            // Layer controllers are added only after every screen exists under its layer object.
            manager.m_dialogLayerController = m.Dialogs.gameObject.AddComponent<UIDialogLayerController>();
            manager.m_panelLayerController = panels.AddComponent<UIPanelLayerController>();
            // Must equal the name given to the title dialog above.
            manager.m_initialScreenName = "BienvenidaDialog";
            manager.m_fade = m.Fade;
            manager.m_globalGameStats = stats;
            manager.m_mainMenuTheme = GameAssets.MainMenuTheme;
            manager.m_mainDialog = main;
            // Listens to all players. Each screen also carries its own m_playersListened, set in
            // Dialog.
            manager.m_playersListened = Players.All;
            // Activating the canvas now runs Awake and OnEnable on the components above with all
            // their fields in place. Children created inactive, such as every screen from Dialog,
            // stay inactive until a layer shows them.
            canvas.SetActive(true);
        }

        /// <summary>
        /// Builds "MainDialog" and its five options. The order of m_options is the on-screen and
        /// navigation order: story, arcade, gallery, settings, exit.
        /// </summary>
        private static MainDialog MainDialog(Menu m)
        {
            MainDialog main = Dialog<MainDialog>(m.Dialogs, "MainDialog", Players.All);
            main.m_restartOnEnable = true;
            main.m_globalGameStats = GameAssets.GameStats;
            main.m_focus = Ui(main.transform, "Focus", false).GetComponent<RectTransform>();
            main.m_gas = Ui(main.transform, "Gas").GetComponent<RectTransform>();
            main.m_mainMenuCanvasGroup = main.gameObject.AddComponent<CanvasGroup>();
            // The main menu group starts transparent.
            main.m_mainMenuCanvasGroup.alpha = 0f;
            main.m_mainMenuLeyend = Leyend(main.transform);
            // Stored on Menu so LevelChoice can hand the same legend RectTransform to
            // SelectLevelDialog as m_mainMenuleyendRectTransform.
            m.MainLeyend = main.m_mainMenuLeyend.GetComponent<RectTransform>();
            main.m_groupArtwork = Ui(main.transform, "Artwork").AddComponent<Image>();

            HistoriaOption story = Option<HistoriaOption>(main, "Historia");
            // The story option uses player 1's assets only. Index 0 requires GameAssets.Players to
            // be non-empty.
            PlayerAssets p1 = GameAssets.Players[0];
            story.m_globalGameStats = GameAssets.GameStats;
            story.m_saveData = GameAssets.MatchGameSaveData;
            story.m_fade = m.Fade;
            story.m_momotaroPlayer = GameAssets.Player1Character;
            story.m_momotaroPortrait = p1.Stats.m_playerIcon;
            story.m_playerPortrait = GameAssets.Player1Portrait;
            // Passes the same four field names and the same credits value that ConfirmHistoria
            // passes for the confirm panel.
            RunValues(story, p1, "m_currentLives", "m_grenadeAmmo", "m_heavyMachinegunAmmo", "m_flamethrowerAmmo");
            GameAssets.Set(story, "m_currentCredits", GameAssets.Level.Credits);
            // Arcade, gallery and settings are found by screen name string. These must equal the
            // names given in Arcade, Gallery and Settings, and a mismatch shows up only at run
            // time.
            main.m_options = new AUIOption[]
            {
                story,
                Navigates(Option<SimpleOption>(main, "Arcade"), "ArcadeDialog"),
                Navigates(Option<SimpleOption>(main, "Galeria"), "GaleriaDialog"),
                Navigates(Option<SimpleOption>(main, "Ajustes"), "AjustesDialog"),
                Option<ExitGameOption>(main, "Salir"),
            };
            return main;
        }

        /// <summary>
        /// "SuitsUnlockedAnnouncementPanel": the news of newly unlocked suits, shown by the main dialog's
        /// SuitsUnlockmentChecker as the main dialog first opens; Confirm goes on to the main dialog.
        /// </summary>
        private static void SuitsAnnouncement(Menu m, MainDialog main)
        {
            // A GaleriaViewPanel, placed on the dialog layer under the announcement's name. Its
            // single Confirm option navigates to "MainDialog".
            GaleriaViewPanel panel = Dialog<GaleriaViewPanel>(m.Dialogs, "SuitsUnlockedAnnouncementPanel", Players.All);
            panel.m_restartOnEnable = true;
            Ui(panel.transform, "Message").AddComponent<Image>();
            panel.m_options = new AUIOption[] { Navigates(Option<SimpleOption>(panel, "Aceptar"), "MainDialog") };

            // The checker sits on the main dialog's own object rather than on the panel.
            SuitsUnlockmentChecker checker = main.gameObject.AddComponent<SuitsUnlockmentChecker>();
            GameAssets.Set(checker, "m_characterSuitsStates", GameAssets.CharacterSuits);
            // ToArray takes the level statistics as they are at build time.
            GameAssets.Set(checker, "m_levelStadistics", GameAssets.PersistentData.m_levelStatistics.ToArray());
        }

        /// <summary>"ConfirmHistoriaPanel": asks to go on with the saved story run (Confirm) or start anew (Back).</summary>
        private static void ConfirmHistoria(Menu m, Transform panels)
        {
            // Created inactive under the panel layer that BuildMainMenu later gives a
            // UIPanelLayerController.
            GameObject go = Ui(panels, "ConfirmHistoriaPanel", false);
            ContinueHistoriaGamePanel panel = go.AddComponent<ContinueHistoriaGamePanel>();
            PlayerAssets p1 = GameAssets.Players[0];
            panel.m_globalGameStats = GameAssets.GameStats;
            panel.m_momotaro = GameAssets.Player1Character;
            GameAssets.Set(panel, "m_saveData", GameAssets.MatchGameSaveData);
            // The same player 1 field names and score that the story option gets, so both a new
            // run and a resumed run draw on the same assets.
            RunValues(panel, p1, "m_currentLives", "m_grenadeAmmo", "m_heavyMachinegunAmmo", "m_flamethrowerAmmo");
            GameAssets.Set(panel, "m_currentCredits", GameAssets.Level.Credits);
            panel.m_questionWindow = Ui(go.transform, "Question").GetComponent<RectTransform>();
            panel.m_fade = m.Fade;
            // The level name Text is a child of the question window, not of the panel itself.
            panel.m_nombreNivel = Ui(panel.m_questionWindow, "LevelName").AddComponent<Text>();
            panel.m_levelNamesContainer = GameAssets.MenuStrings;
            panel.m_localizationFontContainer = GameAssets.Fonts;
        }

        /// <summary>
        /// Builds "ArcadeDialog" and its mode dialog. Both arcade options open the same
        /// ChangeMultiplayerModeDialog, which then leads to player 1's character choice.
        /// </summary>
        private static ArcadeDialog Arcade(Menu m)
        {
            ArcadeDialog arcade = Dialog<ArcadeDialog>(m.Dialogs, "ArcadeDialog", Players.All);
            arcade.m_restartOnEnable = true;
            arcade.m_focus = Ui(arcade.transform, "Focus", false).GetComponent<RectTransform>();
            arcade.m_gas = Ui(arcade.transform, "Gas").GetComponent<RectTransform>();
            arcade.m_onBackSound = GameAssets.MenuBack;
            arcade.m_mainDialogBackIcon = m.BackIcon;

            // The mode dialog links back to the arcade dialog through m_arcadeDialog.
            ChangeMultiplayerModeDialog mode = Dialog<ChangeMultiplayerModeDialog>(m.Dialogs, "ChangeMultiplayerModeDialog", Players.All);
            mode.m_restartOnEnable = true;
            mode.m_overlay = Ui(mode.transform, "Overlay", false);
            mode.m_strip = Ui(mode.transform, "Strip").AddComponent<Image>();
            mode.m_onBackSound = GameAssets.MenuBack;
            mode.m_arcadeDialog = arcade;
            // Individual sets m_enablesMultiplayer to false and Coop sets it to true. Both options
            // navigate to the same screen.
            mode.m_options = new AUIOption[] { PlayersMode(m, mode, "Individual", false), PlayersMode(m, mode, "Coop", true) };

            PartidaArcadeOption run = Option<PartidaArcadeOption>(arcade, "PartidaArcade");
            run.m_changeMultiplayerModeDialog = mode;
            // The records container starts inactive. The individual and coop score Texts are its
            // children, so they show or hide with it.
            GameObject records = Ui(run.transform, "Records", false);
            GameAssets.Set(run, "m_isArcadeLevelSelection", GameAssets.IsArcadeLevelSelection);
            GameAssets.Set(run, "m_matchGameIndividualScore", GameAssets.MatchGameMaxIndividualScore);
            GameAssets.Set(run, "m_matchGameCoopScore", GameAssets.MatchGameMaxCoopScore);
            GameAssets.Set(run, "m_records", records);
            GameAssets.Set(run, "m_scoreIndividualText", Ui(records.transform, "Individual").AddComponent<Text>());
            GameAssets.Set(run, "m_scoreCoopText", Ui(records.transform, "Coop").AddComponent<Text>());
            GameAssets.Set(run, "m_globalGameStats", GameAssets.GameStats);
            GameAssets.Set(run, "m_currentCredits", GameAssets.Level.Credits);
            // Sets the per-player fields with P1 and P2 suffixes for both players.
            TwoPlayersRunValues(run);

            SeleccionNivelOption byLevel = Option<SeleccionNivelOption>(arcade, "SeleccionNivel");
            byLevel.m_changeMultiplayerModeDialog = mode;
            GameAssets.Set(byLevel, "m_isArcadeLevelSelection", GameAssets.IsArcadeLevelSelection);
            arcade.m_options = new AUIOption[] { run, byLevel };
            return arcade;
        }

        /// <summary>
        /// Both modes navigate to "SelectCharacter1Dialog". Navigates returns SimpleOption, so its
        /// result is dropped and the option is returned with its own type.
        /// </summary>
        private static ChangeMultiplayerModeOption PlayersMode(Menu m, ChangeMultiplayerModeDialog mode, string name, bool two)
        {
            ChangeMultiplayerModeOption option = Option<ChangeMultiplayerModeOption>(mode, name);
            option.m_mainMenuManager = m.Manager;
            option.m_enablesMultiplayer = two;
            Navigates(option, "SelectCharacter1Dialog");
            return option;
        }

        /// <summary>The big character models the character and suit screens show, one per suit.</summary>
        private static SelectCharacterObjects CharacterModels(Transform canvas, Dictionary<string, GameObject> models)
        {
            // An inactive container of plain, empty GameObjects. Four characters times two suits
            // gives eight models, in the order Momotaro_Historia, Momotaro_Traje2,
            // Dorothy_Historia, and so on.
            GameObject go = Ui(canvas, "SelectCharacterObjects", false);
            List<GameObject> all = new List<GameObject>();
            foreach (string character in s_characters)
            {
                foreach (string suit in new[] { "Historia", "Traje2" })
                {
                    GameObject model = new GameObject(character + "_" + suit);
                    model.transform.SetParent(go.transform, false);
                    // The indexer overwrites an existing key instead of throwing, so a repeated
                    // name leaves the last model in the dictionary while both stay in the list.
                    models[model.name] = model;
                    all.Add(model);
                }
            }
            SelectCharacterObjects objects = go.AddComponent<SelectCharacterObjects>();
            // The array keeps creation order, character by character, "Historia" before "Traje2".
            GameAssets.Set(objects, "m_characters", all.ToArray());
            return objects;
        }

        /// <summary>
        /// "SelectCharacter{n}Dialog" with a slot per character, and a suit panel "{name}{n}SuitPanel"
        /// per character but Alicia, whose slot chooses her suit itself.
        /// </summary>
        private static SelectCharacterDialog CharacterChoice(Menu m, int n, ArcadeDialog arcade)
        {
            // n is 1 or 2. It picks Players[n - 1], the dialog name and which player the dialog
            // and its suit panels listen to. n = 2 gives "SelectCharacter2Dialog" listening to P2
            // only.
            PlayerAssets p = GameAssets.Players[n - 1];
            CharacterSuitsState[] suits = GameAssets.CharacterSuits;
            SelectCharacterDialog dialog = Dialog<SelectCharacterDialog>(m.Dialogs, "SelectCharacter" + n + "Dialog", n == 1 ? Players.P1 : Players.P2);
            dialog.m_restartOnEnable = true;
            // The slots wrap around: moving past the last character returns to the first.
            dialog.m_circular = true;
            dialog.m_numberPlayer = n;
            dialog.m_onBackSound = GameAssets.MenuBack;
            GameAssets.Set(dialog, "m_pairControllersInfo", Ui(dialog.transform, "PairControllers", false));
            GameAssets.Set(dialog, "m_background", m.Zombies);
            GameAssets.Set(dialog, "m_selectCharacterObjects", m.Characters.gameObject);
            // A new list holding the same suit state references as the array.
            GameAssets.Set(dialog, "m_suitsContainers", new List<CharacterSuitsState>(suits));
            dialog.m_mainMenuBackground = m.Background;
            dialog.m_leyenda = Leyend(dialog.transform);
            dialog.m_coopModeLabel = Ui(dialog.transform, "Mode").AddComponent<Text>();
            dialog.m_mainMenuManager = m.Manager;
            dialog.m_uiMultilanguageStringsContainer = GameAssets.MenuStrings;
            dialog.m_localizationFontContainer = GameAssets.Fonts;

            // Slot i is built from s_characters[i] and suits[i], so the two arrays are read in
            // step. suits must have at least four entries.
            SelectCharacterOption[] slots = new SelectCharacterOption[s_characters.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                string name = s_characters[i];
                SelectCharacterOption slot = Option<SelectCharacterOption>(dialog, name);
                slot.m_characterPortrait = Ui(slot.transform, "Portrait").AddComponent<Image>();
                slot.m_focusedCharacterColor = Color.white;
                slot.m_unfocusedCharacterColor = Color.gray;
                slot.m_selectCharacterDialogParent = dialog;
                slot.m_isAlicia = name == "Alicia";
                GameAssets.Set(slot, "m_globalGameStats", GameAssets.GameStats);
                GameAssets.Set(slot, "m_isArcadeLevelSelection", GameAssets.IsArcadeLevelSelection);
                GameAssets.Set(slot, "m_fadeTrigger", m.Fade);
                // Every slot gets its "Historia" prefab as m_suit and its "Traje2" prefab as
                // m_alternativeAliceSuit, with player index n - 1.
                GameAssets.Set(slot, "m_suit", GameAssets.CharacterPrefab(name, "Historia", n - 1));
                GameAssets.Set(slot, "m_alternativeAliceSuit", GameAssets.CharacterPrefab(name, "Traje2", n - 1));
                // Player 1's portrait comes from GameAssets, player 2's from GameAssets.Level.
                GameAssets.Set(slot, "m_playerPortrait", n == 1 ? GameAssets.Player1Portrait : GameAssets.Level.Player2Portrait);
                GameAssets.Set(slot, "m_selectCharacterObjects", m.Characters);
                // The key is built from the character, for example "Dorothy_Historia", and must
                // exist in m.Models from CharacterModels.
                GameAssets.Set(slot, "m_personajeAlta", m.Models[name + "_Historia"]);
                GameAssets.Set(slot, "m_blocked", Ui(slot.transform, "Blocked", false));
                GameAssets.Set(slot, "m_stats", Ui(slot.transform, "Stats", false));
                GameAssets.Set(slot, "m_characterSuitsState", suits[i]);
                slots[i] = slot;
                // Alicia's slot is stored in slots before the continue, so she is still
                // selectable. She just gets no suit panel.
                if (slot.m_isAlicia)
                {
                    continue;
                }

                // The panel's name joins character and player number. Dorothy for player 2 gives
                // "Dorothy2SuitPanel".
                SelectSuitPanel panel = Dialog<SelectSuitPanel>(m.Dialogs, name + n + "SuitPanel", n == 1 ? Players.P1 : Players.P2);
                panel.m_numberPlayer = n;
                panel.m_onBackSound = GameAssets.MenuBack;
                GameAssets.Set(panel, "m_suitsContainer", suits[i]);
                panel.m_selectCharacterOption = slot;
                panel.m_selectorTransform = Ui(panel.transform, "Selector").GetComponent<RectTransform>();
                panel.m_availableColor = Color.white;
                panel.m_notAvailableColor = Color.gray;
                // Two suit options, "Historia" first, then "Traje2".
                panel.m_options = new AUIOption[] { Suit(m, panel, name, "Historia", p), Suit(m, panel, name, "Traje2", p) };
            }
            dialog.m_options = slots;
            return dialog;
        }

        /// <summary>A suit option, named by the suit's id; its first child holds the label and its outline.</summary>
        private static SelectSuitOption Suit(Menu m, SelectSuitPanel panel, string character, string id, PlayerAssets p)
        {
            // The option object is named by the suit id, so a panel's children are "Historia" and
            // "Traje2" alongside its "Selector".
            SelectSuitOption suit = Option<SelectSuitOption>(panel, id);
            GameObject label = Ui(suit.transform, "Label");
            label.AddComponent<Outline>();
            GameAssets.Set(suit, "m_globalGameStats", GameAssets.GameStats);
            GameAssets.Set(suit, "m_isArcadeLevelSelection", GameAssets.IsArcadeLevelSelection);
            GameAssets.Set(suit, "m_fadeTrigger", m.Fade);
            GameAssets.Set(suit, "m_selectCharacterObjects", m.Characters);
            // The key joins the character and suit id, for example "Momotaro_Traje2". Both parts
            // must match a model made in CharacterModels.
            GameAssets.Set(suit, "m_personajeAlta", m.Models[character + "_" + id]);
            GameAssets.Set(suit, "m_suit", GameAssets.CharacterPrefab(character, id, p.Number));
            GameAssets.Set(suit, "m_selectSuitPanel", panel);
            GameAssets.Set(suit, "m_text", label.AddComponent<Text>());
            // The portrait is chosen by p.Number == 0 here, while CharacterChoice chooses it by n
            // == 1.
            GameAssets.Set(suit, "m_playerPortrait", p.Number == 0 ? GameAssets.Player1Portrait : GameAssets.Level.Player2Portrait);
            return suit;
        }

        /// <summary>"SelectLevelDialog": a slot per level of the level order.</summary>
        private static void LevelChoice(Menu m)
        {
            SelectLevelDialog dialog = Dialog<SelectLevelDialog>(m.Dialogs, "SelectLevelDialog", Players.All);
            dialog.m_restartOnEnable = true;
            dialog.m_onBackSound = GameAssets.MenuBack;
            // m.Dialogs.parent is the canvas, so these inactive world objects sit beside the
            // dialog layer rather than on it.
            GameObject world = Ui(m.Dialogs.parent, "SelectLevelObjects", false);
            GameAssets.Set(dialog, "m_background", m.Zombies);
            GameAssets.Set(dialog, "m_selectLevelObjects", world);
            GameAssets.Set(dialog, "m_particleSystem", m.Particles);
            GameAssets.Set(dialog, "m_globalGameStats", GameAssets.GameStats);
            GameAssets.Set(dialog, "m_levelsContainer", GameAssets.LevelsUnlocked);
            // Each header is a MultilanguageLabel that looks its id up in GameAssets.MenuStrings.
            GameAssets.Set(dialog, "m_destructionText", Label(dialog.transform, "Destruction", "ID_DESTRUCCION"));
            GameAssets.Set(dialog, "m_individualText", Label(dialog.transform, "Individual", "ID_INDIVIDUAL"));
            GameAssets.Set(dialog, "m_coopText", Label(dialog.transform, "Coop", "ID_COOP"));
            dialog.m_leyend = Leyend(dialog.transform);
            dialog.m_mainMenuleyendRectTransform = m.MainLeyend;
            dialog.m_nextLevelButton = Ui(dialog.transform, "Next").AddComponent<Button>();
            dialog.m_previousLevelButton = Ui(dialog.transform, "Previous").AddComponent<Button>();

            Transform shown = Ui(world.transform, "World").transform;
            Transform camera = Ui(world.transform, "Camera").transform;
            LevelSelectionAnimation clouds = Ui(world.transform, "Clouds").AddComponent<LevelSelectionAnimation>();
            clouds.m_turnsPerSecond = 0.01f;
            clouds.m_radius = 1f;
            // One slot per GameAssets.LevelCount. A count of zero leaves an empty options array.
            AUIOption[] levels = new AUIOption[GameAssets.LevelCount];
            for (int id = 1; id <= levels.Length; id++)
            {
                // Level ids start at 1 while array indices start at 0: id 1 goes to levels[0].
                levels[id - 1] = Level(m, dialog, shown, camera, id);
            }
            dialog.m_options = levels;
        }

        /// <summary>The carousel's slot of one level id: its name, records, lock and preview view.</summary>
        private static SelectLevelOption Level(Menu m, SelectLevelDialog dialog, Transform world, Transform camera, int id)
        {
            // For id 3 this gives the object "Nivel3" and the string id "ID_NIVEL_3".
            SelectLevelOption level = Option<SelectLevelOption>(dialog, "Nivel" + id);
            level.m_levelId = id;
            level.m_multilanguageLevelNameId = "ID_NIVEL_" + id;
            level.m_fade = m.Fade;
            level.m_globalGameStats = GameAssets.GameStats;
            // Turns 30 degrees about y per level: id 1 is 0°, id 4 is 90°, id 12 is 330°. Id 13
            // reaches 360°, the same heading as id 1.
            level.m_worldRotation = new Vector3(0f, 30f * (id - 1), 0f);
            GameAssets.Set(level, "m_lock", Ui(level.transform, "Lock").transform);
            GameAssets.Set(level, "m_levelNameLabel", Label(level.transform, "Name", level.m_multilanguageLevelNameId));
            GameAssets.Set(level, "m_levelStadistics", GameAssets.LevelStatistics(id));
            GameAssets.Set(level, "m_destructionText", Ui(level.transform, "DestructionValue").AddComponent<Text>());
            GameAssets.Set(level, "m_individualScoreText", Ui(level.transform, "IndividualValue").AddComponent<Text>());
            GameAssets.Set(level, "m_coopScoreText", Ui(level.transform, "CoopValue").AddComponent<Text>());
            // Every slot shares the one "World" transform and "Camera" transform made in
            // LevelChoice.
            GameAssets.Set(level, "m_world", world);
            GameAssets.Set(level, "m_camera", camera);
            // Four inactive displays named Hero0 to Hero3 under each slot.
            GameObject[] heroes = new GameObject[4];
            for (int i = 0; i < heroes.Length; i++)
            {
                heroes[i] = Ui(level.transform, "Hero" + i, false);
            }
            GameAssets.Set(level, "m_heroesDisplays", heroes);
            // Each level slot also gets both players' lives, ammo and score, like the arcade run
            // option.
            TwoPlayersRunValues(level);
            return level;
        }

        /// <summary>"AjustesDialog" (volumes, aim speed, control scheme, resolution, display mode, control test) and its resolution check.</summary>
        private static void Settings(Menu m)
        {
            // Builds "AjustesDialog". Its m_options order, from the final array, is music volume,
            // effects volume, aim, control, resolution, display, control test.
            AjustesDialog settings = Dialog<AjustesDialog>(m.Dialogs, "AjustesDialog", Players.All);
            settings.m_restartOnEnable = true;
            GameAssets.Set(settings, "m_cursor", Ui(settings.transform, "Cursor").GetComponent<RectTransform>());
            settings.m_onBackSound = GameAssets.MenuBack;
            settings.m_mainMenuBackground = m.Background;
            settings.m_leyenda = Leyend(settings.transform);

            SensibilidadApuntadoOption aim = Option<SensibilidadApuntadoOption>(settings, "SensibilidadApuntado");
            GameAssets.Set(aim, "m_sensitivity", GameAssets.CrossHairSpeed);
            // Aim gets a value Text and two arrows.
            ValueParts(aim, "m_currentValueText");

            TipoDeControlOption control = Option<TipoDeControlOption>(settings, "TipoDeControl");
            // "Simplificado" starts inactive and "Normal" active. The simplified object holds the
            // Text the option writes to.
            GameObject simplified = Ui(control.transform, "Simplificado", false);
            GameAssets.Set(control, "m_normalText", Ui(control.transform, "Normal"));
            GameAssets.Set(control, "m_simplificadoText", simplified);
            control.m_simplificadoTextValue = simplified.AddComponent<Text>();
            GameAssets.Set(control, "m_simplyfiedControl", GameAssets.SimplifiedControl);
            // Null means no value Text is added; the control option gets only the two arrows.
            ValueParts(control, null);

            // The confirm dialog is created before the resolution option so the two can reference
            // each other.
            ConfirmResolutionDialog confirm = Dialog<ConfirmResolutionDialog>(m.Dialogs, "ConfirmResolutionDialog", Players.All);
            ResolutionOption resolution = Option<ResolutionOption>(settings, "Resolucion");
            resolution.m_selectButtonLabel = Ui(resolution.transform, "Select", false);
            resolution.m_confirmResolutionDialog = confirm;
            ArrowsAndTexts(resolution);
            confirm.m_overlay = Ui(confirm.transform, "Overlay", false).AddComponent<Image>();
            confirm.m_resolutionTextValue = Ui(confirm.transform, "Resolution").AddComponent<Text>();
            confirm.m_countdownTextValue = Ui(confirm.transform, "Countdown").AddComponent<Text>();
            confirm.m_resolutionOption = resolution;
            confirm.m_ajustesDialog = settings;
            // An empty array: the confirm dialog has no selectable options of its own.
            confirm.m_options = new AUIOption[0];

            DisplayOption display = Option<DisplayOption>(settings, "Pantalla");
            display.m_selectButtonLabel = Ui(display.transform, "Select", false);
            display.m_multilanguageStringsContainer = GameAssets.MenuStrings;
            ArrowsAndTexts(display);

            ProbarControlOption test = Option<ProbarControlOption>(settings, "ProbarControl");
            test.m_momotaroPlayer1 = GameAssets.Player1Character;
            GameAssets.Set(test, "m_globalGameStats", GameAssets.GameStats);

            settings.m_options = new AUIOption[]
            {
                Volume(settings, "VolumenMusica", GameAssets.AmbientGroup, GameAssets.AmbientVolume),
                Volume(settings, "VolumenEfectos", GameAssets.FxGroup, GameAssets.SfxVolume),
                aim, control, resolution, display, test,
            };
        }

        /// <summary>
        /// A volume option bound to one mixer group and one FloatVariable, with its value Text
        /// named "m_currentValueText".
        /// </summary>
        private static VolumeOption Volume(AjustesDialog settings, string name, UnityEngine.Audio.AudioMixerGroup group, FloatVariable value)
        {
            VolumeOption volume = Option<VolumeOption>(settings, name);
            GameAssets.Set(volume, "m_audioGroup", group);
            GameAssets.Set(volume, "m_volumeValue", value);
            ValueParts(volume, "m_currentValueText");
            return volume;
        }

        /// <summary>A value option's shown value and its two arrows (hidden until focused).</summary>
        private static void ValueParts(AUIOption option, string valueText)
        {
            // With a null name no value Text is created or set, and only the arrows are added.
            if (valueText != null)
            {
                GameAssets.Set(option, valueText, Ui(option.transform, "Value").AddComponent<Text>());
            }
            // Both arrows start inactive, shown only while the option is focused.
            GameAssets.Set(option, "m_leftArrow", Ui(option.transform, "LeftArrow", false));
            GameAssets.Set(option, "m_rightArrow", Ui(option.transform, "RightArrow", false));
        }

        private static void ArrowsAndTexts(AUIOption option)
        {
            // These four are fields of AUIOption itself, set directly rather than through
            // GameAssets.Set. This is why ArrowsAndTexts accepts any option.
            option.m_optionLabel = Ui(option.transform, "Label").AddComponent<Text>();
            option.m_optionValue = Ui(option.transform, "Value").AddComponent<Text>();
            option.m_optionLeftArrow = Ui(option.transform, "LeftArrow", false).AddComponent<Image>();
            option.m_optionRightArrow = Ui(option.transform, "RightArrow", false).AddComponent<Image>();
        }

        /// <summary>"GaleriaDialog": a model per character and suit, turned, zoomed and changed with the gallery actions.</summary>
        private static void Gallery(Menu m)
        {
            GaleriaDialog gallery = Dialog<GaleriaDialog>(m.Dialogs, "GaleriaDialog", Players.All);
            gallery.m_cameraZoomSpeed = 2f;
            gallery.m_limitZoomIn = -1f;
            // Zoom limits run from -1 (in) to -10 (out), with a zoom speed of 2 and a rotation
            // speed of 90.
            gallery.m_limitZoomOut = -10f;
            gallery.m_rotationSpeed = 90f;
            gallery.m_onBackSound = GameAssets.MenuBack;
            gallery.m_leyenda = Leyend(gallery.transform);
            // An inactive container beside the dialog layer that holds the gallery camera and
            // every gallery model.
            GameObject objects = Ui(m.Dialogs.parent, "GalleryObjects", false);
            GameObject camera = new GameObject("GalleryCamera");
            camera.transform.SetParent(objects.transform, false);
            camera.transform.position = new Vector3(0f, 1f, -5f);
            GameAssets.Set(gallery, "m_background", m.Zombies);
            GameAssets.Set(gallery, "m_particleSystem", m.Particles);
            GameAssets.Set(gallery, "m_galleryObjects", objects);
            GameAssets.Set(gallery, "m_camera", camera.transform);
            GalleryCharacter[] characters = new GalleryCharacter[s_characters.Length];
            // Gallery models are separate from CharacterModels' set: eight more empty objects with
            // the same names, kept per character in GalleryCharacter.m_suits.
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i] = new GalleryCharacter { m_name = s_characters[i], m_suits = new List<Transform>() };
                foreach (string suit in new[] { "Historia", "Traje2" })
                {
                    GameObject model = new GameObject(s_characters[i] + "_" + suit);
                    model.transform.SetParent(objects.transform, false);
                    // Only a first character's first suit starts active: Count is still 0 before
                    // that suit is added, and i is 0 only for Momotaro. So only Momotaro_Historia
                    // is active and the other seven start hidden.
                    model.SetActive(characters[i].m_suits.Count == 0 && i == 0);
                    characters[i].m_suits.Add(model.transform);
                }
            }
            GameAssets.Set(gallery, "m_characters", characters);
            GameAssets.Set(gallery, "m_characterSuitsStates", GameAssets.CharacterSuits);
            // The left and right buttons share the flag m_changesToLeft with true and false, as
            // zoom in and zoom out share m_zoomsIn. SetToOrigin passes no flag.
            gallery.m_options = new AUIOption[]
            {
                GalleryPointer<GaleriaChangeCharacterOption>(gallery, "ChangeCharacterLeft", "m_changesToLeft", true),
                GalleryPointer<GaleriaChangeCharacterOption>(gallery, "ChangeCharacterRight", "m_changesToLeft", false),
                GalleryPointer<GaleriaZoomOption>(gallery, "ZoomIn", "m_zoomsIn", true),
                GalleryPointer<GaleriaZoomOption>(gallery, "ZoomOut", "m_zoomsIn", false),
                GalleryPointer<GaleriaSetToOriginOption>(gallery, "SetToOrigin", null, false),
            };
        }

        /// <summary>A button of the gallery for the pointer: touchable, left out of the controller's navigation.</summary>
        private static T GalleryPointer<T>(GaleriaDialog gallery, string name, string flag, bool value) where T : SimpleOption
        {
            // With a flag, the option is touchable but not navigable, and gets the gallery
            // reference plus the flag value. With no flag it stays navigable and gets neither.
            T option = Option<T>(gallery, name);
            option.m_isTouchable = true;
            option.m_isNavigable = flag == null;
            if (flag != null)
            {
                GameAssets.Set(option, "m_galeriaDialog", gallery);
                GameAssets.Set(option, flag, value);
            }
            return option;
        }

        // ---- the cinematic viewer ----

        /// <summary>The viewer's menu: one entry per level order entry with cut-scenes (level 1).</summary>
        public static void BuildViewerMenu()
        {
            // The cut-scene bundle is read only when PersistentServices returns non-null.
            if (Scenes.PersistentServices() != null)
            {
                Scenes.ReadCutSceneBundle();
            }
            // Only the select and move sounds are passed; this scene has no back sound.
            Scenes.AudioManagerObject(GameAssets.MenuSelect, GameAssets.MenuMove);
            GameObject canvas = Canvas("Canvas");
            CinematicViewerManager manager = canvas.AddComponent<CinematicViewerManager>();
            Transform dialogs = Ui(canvas.transform, "DialogLayer").transform;
            FadeTrigger fade = Ui(canvas.transform, "Fade").AddComponent<Image>().gameObject.AddComponent<FadeTrigger>();

            CinematicViewerPanel panel = Dialog<CinematicViewerPanel>(dialogs, "CinematicViewerPanel", Players.All);
            panel.m_restartOnEnable = true;
            panel.m_globalGameStats = GameAssets.GameStats;
            panel.m_cinematicViewerSceneId = ViewerPlayer;
            panel.m_focus = Ui(panel.transform, "Focus", false).GetComponent<RectTransform>();
            panel.m_fade = fade;
            // A single entry with cinematic id 1.
            CinematicViewerOption level1 = Option<CinematicViewerOption>(panel, "Nivel1");
            level1.m_cinematicId = 1;
            panel.m_options = new AUIOption[] { level1 };

            // Only a dialog layer controller is added. The viewer has no panel layer, unlike the
            // main menu.
            manager.m_dialogLayerController = dialogs.gameObject.AddComponent<UIDialogLayerController>();
            manager.m_initialScreenName = "CinematicViewerPanel";
            manager.m_fade = fade;
            manager.m_globalGameStats = GameAssets.GameStats;
            manager.m_mainMenuTheme = GameAssets.MainMenuTheme;
            manager.m_playersListened = Players.All;
            // As in BuildMainMenu, activation comes last so the components start with their fields
            // set.
            canvas.SetActive(true);
        }

        /// <summary>Plays the chosen entry's cut-scenes from the loaded bundle, then goes back to the viewer's menu.</summary>
        public static void BuildViewerPlayer()
        {
            // Called with no sounds at all.
            Scenes.AudioManagerObject();
            GameObject canvas = Canvas("Canvas");
            // The text starts inactive and reads "Loading"; the loader gets it as m_loadingText.
            Text text = Ui(canvas.transform, "LoadingText", false).AddComponent<Text>();
            text.text = "Loading";
            DebugCinematicLoader loader = canvas.AddComponent<DebugCinematicLoader>();
            loader.m_loadedBundles = GameAssets.LoadedBundles;
            loader.m_gameStats = GameAssets.GameStats;
            loader.m_loadingText = text;
            loader.m_cinematicViewerMenuId = ViewerMenu;
            canvas.SetActive(true);
        }

        // ---- helpers ----

        private static GameObject Canvas(string name)
        {
            // Deactivated right away, before the Canvas component is added, so nothing on it
            // starts until the caller activates it.
            GameObject canvas = new GameObject(name, typeof(RectTransform));
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        /// <summary>A UI child, active or not, under a parent that is still inactive.</summary>
        private static GameObject Ui(Transform parent, string name, bool active = true)
        {
            // Every UI object comes from GameAssets.UiObject, and its active state is then set by
            // the caller's flag, which is active by default.
            GameObject go = GameAssets.UiObject(name, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>A screen of a layer: hidden until the layer shows it.</summary>
        private static T Dialog<T>(Transform layer, string name, Players players) where T : UINavigationScreen
        {
            // Screens are created inactive. AddComponent on an inactive object does not run Awake
            // until the object is first activated.
            T screen = Ui(layer, name, false).AddComponent<T>();
            screen.m_playersListened = players;
            screen.m_onSetIndexSound = GameAssets.MenuMove;
            return screen;
        }

        /// <summary>An option of a screen, placed below the ones before it.</summary>
        private static T Option<T>(UINavigationScreen screen, string name) where T : AUIOption
        {
            GameObject go = Ui(screen.transform, name);
            // Places the option at y = -60 times its sibling index, and that index counts every
            // earlier child of the screen, not only options. In MainDialog, Focus, Gas, Leyenda
            // and Artwork come first, so Historia, as the fifth child, lands at y = -240.
            go.transform.localPosition = new Vector3(0f, -60f * go.transform.GetSiblingIndex(), 0f);
            // The Image is added before the option component, so the option's object always has a
            // graphic.
            go.AddComponent<Image>();
            T option = go.AddComponent<T>();
            option.m_onDoSelectSound = GameAssets.MenuSelect;
            return option;
        }

        private static SimpleOption Navigates(SimpleOption option, string screenId)
        {
            // Turns the option into a link: selecting it shows the screen named screenId.
            option.m_navigatesToScreen = true;
            option.m_screenIdToShow = screenId;
            return option;
        }

        private static HorizontalLayoutGroup Leyend(Transform parent)
        {
            // Each screen gets its own "Leyenda" object with a horizontal layout.
            return Ui(parent, "Leyenda").AddComponent<HorizontalLayoutGroup>();
        }

        private static MultilanguageLabel Label(Transform parent, string name, string id)
        {
            GameObject go = Ui(parent, name);
            go.AddComponent<Text>();
            MultilanguageLabel label = go.AddComponent<MultilanguageLabel>();
            label.m_dialogueContainer = GameAssets.MenuStrings;
            label.m_localizationFontContainer = GameAssets.Fonts;
            // The label's Text is looked up by this id in GameAssets.MenuStrings, using
            // GameAssets.Fonts.
            label.m_labelId = id;
            return label;
        }

        /// <summary>A story run's lives and ammo (player 1) and score, which a new or resumed run sets.</summary>
        private static void RunValues(object target, PlayerAssets p, string lives, string grenade, string heavy, string flame)
        {
            // The four names vary by caller, while the score field name is always
            // "m_matchGameCurrentScore". With TwoPlayersRunValues that field is therefore set
            // twice, both times to the same value.
            GameAssets.Set(target, lives, p.Lives);
            GameAssets.Set(target, grenade, p.GrenadeAmmo);
            GameAssets.Set(target, heavy, p.HeavyMachinegunAmmo);
            GameAssets.Set(target, flame, p.FlamethrowerAmmo);
            GameAssets.Set(target, "m_matchGameCurrentScore", GameAssets.MatchGameCurrentScore);
        }

        /// <summary>An arcade run's lives and ammo of both players and score, which its options reset.</summary>
        private static void TwoPlayersRunValues(object target)
        {
            PlayerAssets[] p = GameAssets.Players;
            // Exactly two players, so GameAssets.Players needs at least two entries. Player 1
            // gives names such as "m_currentLivesP1" and "m_currentGrenadeAmmoP1"; player 2 gives
            // the P2 names.
            for (int i = 0; i < 2; i++)
            {
                string n = "P" + (i + 1);
                RunValues(target, p[i], "m_currentLives" + n, "m_currentGrenadeAmmo" + n, "m_currentHeavyMachinegunAmmo" + n, "m_currentFlamethrowerAmmo" + n);
            }
        }
    }
}
