// The menus' own assets: their sounds, the arcade level-selection flag, player 1's portrait, the
// menu strings (added once to the shared UiStrings) and each character's prefab per suit and player.
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix.Multilanguage;
using UnityEngine;
using Velberen.ZPIW.Data;

namespace Example
{
    public static partial class GameAssets
    {
        public static AudioData MainMenuTheme => Sound("MainMenuTheme", 60f, true, true);
        public static AudioData MenuPressStart => Sound("MenuPressStart", 1f);
        public static AudioData MenuSelect => Sound("MenuSelect", 0.3f);
        public static AudioData MenuMove => Sound("MenuMove", 0.2f);
        public static AudioData MenuBack => Sound("MenuBack", 0.3f);

        /// <summary>Set by the arcade options: true when the run goes through level selection.</summary>
        public static BoolVariable IsArcadeLevelSelection => Shared("IsArcadeLevelSelection", () => Asset<BoolVariable>("IsArcadeLevelSelection"));

        /// <summary>The portrait of player 1's chosen character.</summary>
        public static SpriteVariable Player1Portrait => Shared("Player1Portrait", () => Asset<SpriteVariable>("Player1Portrait"));

        /// <summary>Momotaro's second suit ("Traje2") for player 1.</summary>
        public static GameObject Player1SecondSuit => CharacterPrefab("Momotaro", "Traje2", 0);

        /// <summary>
        /// A character's prefab in a suit for player 0 or 1, named as the results screen reads it
        /// ("DorothyTraje2Player1"), with its own stats (name and portrait); Momotaro's story suit is
        /// the level's own player character.
        /// </summary>
        public static GameObject CharacterPrefab(string character, string suit, int player)
        {
            if (character == "Momotaro" && suit == "Historia")
            {
                return player == 0 ? Player1Character : Player2Character;
            }
            string name = character + (suit == "Historia" ? "" : suit) + "Player" + (player + 1);
            return Shared(name, () =>
            {
                PlayableCharacterStats stats = LevelMake.CharacterStats(character);
                stats.m_playerIcon = new Sprite { name = character + suit };
                return LevelMake.PlayerCharacter(name, Players[player], stats);
            });
        }

        /// <summary>The shared UiStrings with the menus' strings added (once per container).</summary>
        public static MultilanguageStringsContainer MenuStrings => Shared("MenuStrings", () =>
        {
            MultilanguageStringsContainer strings = UiStrings;
            AddStrings(strings, "ID_OPCION_INDIVIDUAL", "1 player", "1 jugador");
            AddStrings(strings, "ID_OPCION_COOP", "2 players", "2 jugadores");
            AddStrings(strings, "ID_OPCION_DISPLAY_0", "Full screen", "Pantalla completa");
            AddStrings(strings, "ID_OPCION_DISPLAY_1", "Full screen window", "Ventana a pantalla completa");
            AddStrings(strings, "ID_OPCION_DISPLAY_3", "Window", "Ventana");
            AddStrings(strings, "ID_NIVEL_1", "The village", "La aldea");
            for (int id = 2; id <= LevelCount; id++)
            {
                AddStrings(strings, "ID_NIVEL_" + id, "Level " + id, "Nivel " + id);
            }
            AddStrings(strings, "ID_DESTRUCCION", "Destruction", "Destrucción");
            AddStrings(strings, "ID_INDIVIDUAL", "Single", "Individual");
            AddStrings(strings, "ID_COOP", "Co-op", "Cooperativo");
            return strings;
        });
    }
}
