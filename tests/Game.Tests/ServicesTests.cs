// Localisation, achievements and stats, audio, input, rumble and button icons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// This class shares the xUnit "Engine" collection too, so its language and pad changes never
    /// overlap another test.
    /// </summary>
    [Collection("Engine")]
    public class ServicesTests : EngineTest
    {
        /// <summary>
        /// Clears the language variable first, then lets the base class clear the data path and
        /// delete the folder.
        /// </summary>
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_STEAM_LANGUAGE", null);
            base.Dispose();
        }

        /// <summary>
        /// Gives the AudioSource of the first pooled source playing this sound, or null once none
        /// holds it; callers read null as the sound having gone back to the pool.
        /// </summary>
        private static AudioSource SourceOf(AudioData sound)
        {
            PooledAudioSource pooled = Object.FindObjectsOfType<PooledAudioSource>().FirstOrDefault(p => p.m_audioData == sound);
            return pooled == null ? null : pooled.GetComponent<AudioSource>();
        }

        [Fact]
        public void SteamLanguageGivesTheCutSceneItsStrings()
        {
            // The language variable is read at boot: "spanish" becomes the code "es", and the cut
            // scene gets Spanish strings.
            Environment.SetEnvironmentVariable("STANDIN_STEAM_LANGUAGE", "spanish");
            BootTests.StartStoryCutScene();

            Assert.Equal("es", GameAssets.CurrentLanguage.Value);
            Assert.True(EngineLoop.RunUntil(() => BootTests.CutSceneText().text == "Érase una vez que los muertos despertaron.", 4f));
        }

        [Fact]
        public void LanguageWithoutStringsFallsBackToEnglishButKeepsItsFont()
        {
            // Japanese has no strings of its own, so English text is shown, in the Japanese
            // cinematic font.
            Environment.SetEnvironmentVariable("STANDIN_STEAM_LANGUAGE", "japanese");
            BootTests.StartStoryCutScene();

            Assert.Equal("ja", GameAssets.CurrentLanguage.Value);
            Assert.True(EngineLoop.RunUntil(() => BootTests.CutSceneText().text == "Once upon a time the dead woke up.", 4f));
            Assert.Equal("JapaneseCinematic", BootTests.CutSceneText().font.name);
        }

        [Fact]
        public void TheZombieAchievementComesAtTheTenthKillWithTheCountStored()
        {
            List<string> log = new List<string>();
            Application.logMessageReceived += (text, stack, type) => log.Add(text);
            Program.Start("Logos");
            EngineLoop.Run(0.1f);
            SteamAchievmentsManager achievements = SteamAchievmentsManager.Instance;

            // Nine kills leave the ten-kill achievement locked.
            for (int i = 0; i < 9; i++)
            {
                achievements.AddDeadZombie();
            }
            EngineLoop.Frame();
            Steamworks.SteamUserStats.GetAchievement("LOGRO_ZOMBIES10", out bool afterNine);
            achievements.AddDeadZombie();
            // The tenth kill unlocks it; two frames give the manager time to store the stats
            // before the checks.
            EngineLoop.Frame();
            EngineLoop.Frame();

            Assert.False(afterNine);
            Steamworks.SteamUserStats.GetAchievement("LOGRO_ZOMBIES10", out bool afterTen);
            Assert.True(afterTen);
            Steamworks.SteamUserStats.GetStat("DEAD_ZOMBIES", out int stored);
            // The stored count matches the kills added, ten.
            Assert.Equal(10, stored);
            Assert.Contains("STORE STATS - SUCCES", log);
        }

        [Fact]
        public void LogoSoundPlaysFromThePoolAtTheSavedVolumes()
        {
            // The SFX volume is set before the boot, so the mixer's FX level shows the value the
            // boot applies.
            GameAssets.SfxVolume.Value = -3f;
            Program.Start("Logos");

            // At 2.1 s into the logos the logo sound is playing through the FX group.
            EngineLoop.Run(2.1f);
            AudioSource logo = SourceOf(GameAssets.LogoSound);
            Assert.True(logo.isPlaying);
            Assert.Same(GameAssets.FxGroup, logo.outputAudioMixerGroup);
            Assert.True(GameAssets.Mixer.GetFloat("FX", out float fx));
            Assert.Equal(-3f, fx);

            // After another 2.1 s the sound has ended and its source is back in the pool, with
            // none left in use.
            EngineLoop.Run(2.1f);
            Assert.Null(SourceOf(GameAssets.LogoSound));
            Assert.DoesNotContain(Object.FindObjectsOfType<PooledAudioSource>(), p => p.IsInUse);
        }

        [Fact]
        public void PauseAllLeavesSoundsNotAffectedByPause()
        {
            Program.Start("Logos");
            EngineLoop.Frame();
            AudioData effect = GameAssets.Sound("Shot", 5f);
            AudioData music = GameAssets.Sound("Music", 5f, ambient: true, loop: true);
            // Only the music opts out of pause, so PauseAll stops the effect and leaves the music
            // playing.
            music.m_affectedByPause = false;
            AudioManager.Instance.Play(AudioManager.Instance, effect);
            AudioManager.Instance.Play(AudioManager.Instance, music);

            AudioManager.Instance.PauseAll();
            EngineLoop.Frame();
            Assert.False(SourceOf(effect).isPlaying);
            Assert.True(SourceOf(music).isPlaying);

            // UnpauseAll starts the paused effect again.
            AudioManager.Instance.UnpauseAll();
            EngineLoop.Frame();
            Assert.True(SourceOf(effect).isPlaying);
        }

        [Fact]
        public void JoysticksBringInPlayer2AndTheButtonIconFollowsTheController()
        {
            BootTests.StartStoryCutScene();
            Image icon = GameObject.Find("SkipIcon").GetComponent<Image>();
            // With no pad connected, the skip icon shows the keyboard sprite.
            Assert.Same(GameAssets.ActionIcons.m_keyBoard, icon.sprite);

            // One pad goes to player 1 and does not bring in player 2.
            Joystick first = ReInput.StandInConnectJoystick("Pad A");
            Assert.False(ReInput.players.GetPlayer(1).isPlaying);
            // Input from the pad switches the icon to the controller sprite on the next frame.
            ReInput.StandInPress(0, "Up");
            EngineLoop.Frame();
            Assert.Same(GameAssets.ActionIcons.m_xboxController, icon.sprite);

            // A second pad brings player 2 in; disconnecting the first pad takes player 2 out
            // again.
            ReInput.StandInConnectJoystick("Pad B");
            Assert.True(ReInput.players.GetPlayer(1).isPlaying);
            ReInput.StandInDisconnectJoystick(first.id);
            Assert.False(ReInput.players.GetPlayer(1).isPlaying);
        }
    }
}
