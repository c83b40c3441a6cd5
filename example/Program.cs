// The start: registers a builder for each scene the game loads, loads the first scene and runs
// frames on simulated time, feeding the scripted input to the input stand-in.
//   dotnet run --project example -- [--scene NAME] [--time SECONDS] [--data DIR] [--input P:ACTION@T[+HOLD] ...]
//       [--connect NAME@T ...] [--disconnect P@T ...]
//   dotnet run --project example -- [--in-scene NAME] --editor TYPE [--set FIELD=VALUE]... --press METHOD   (editor tools, EditorHost.cs)
// An input "0:Confirm@4.5" presses player 0's Confirm at 4.5 s and lets it go a tenth of a second
// later; "+HOLD" holds it that long; "0:CrosshairHorizontalMovement=-1@3+0.5" sets an axis.
// "--connect Pad2@9" plugs a pad named Pad2 at 9 s; "--disconnect 1@20" unplugs player 1's pad.
using System;
using System.Collections.Generic;
using System.Globalization;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>Command-line entry.</summary>
    public static class Program
    {
        /// <summary>One scripted input: who, what, when and for how long.</summary>
        public sealed class ScriptedInput
        {
            public int Player;
            public string Action;
            public float Value = 1f;
            public float Time;
            public float Hold = 0.1f;

            public static ScriptedInput Parse(string text)
            {
                ScriptedInput input = new ScriptedInput();
                string[] who = text.Split(':', 2);
                input.Player = int.Parse(who[0], CultureInfo.InvariantCulture);
                string[] when = who[1].Split('@');
                string[] action = when[0].Split('=');
                input.Action = action[0];
                if (action.Length > 1)
                {
                    input.Value = float.Parse(action[1], CultureInfo.InvariantCulture);
                }
                string[] hold = when[1].Split('+');
                input.Time = float.Parse(hold[0], CultureInfo.InvariantCulture);
                if (hold.Length > 1)
                {
                    input.Hold = float.Parse(hold[1], CultureInfo.InvariantCulture);
                }
                return input;
            }
        }

        public static int Main(string[] args)
        {
            string scene = "Logos";
            float seconds = 120f;
            List<ScriptedInput> inputs = new List<ScriptedInput>();
            List<KeyValuePair<float, Action>> pads = new List<KeyValuePair<float, Action>>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": scene = args[++i]; break;
                    case "--time": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--data": Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH", args[++i]); break;
                    case "--input": inputs.Add(ScriptedInput.Parse(args[++i])); break;
                    case "--connect": pads.Add(PadEvent(args[++i], Connect)); break;
                    case "--disconnect": pads.Add(PadEvent(args[++i], Disconnect)); break;
                    case "--editor":
                    case "--in-scene": return EditorHost.Run(args);
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            Start(scene);
            Run(inputs, seconds, pads);
            Console.WriteLine(EngineLoop.QuitRequested ? "[quit] t=" + Time.realtimeSinceStartup.ToString("F2", CultureInfo.InvariantCulture) : "[end] t=" + Time.realtimeSinceStartup.ToString("F2", CultureInfo.InvariantCulture));
            return 0;
        }

        /// <summary>Registers the scenes and loads the first one (the tests call this too).</summary>
        public static void Start(string scene)
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
        }

        /// <summary>"WHAT@T": what is done at T seconds.</summary>
        private static KeyValuePair<float, Action> PadEvent(string text, Action<string> act)
        {
            string[] when = text.Split('@');
            return new KeyValuePair<float, Action>(float.Parse(when[1], CultureInfo.InvariantCulture), () => act(when[0]));
        }

        /// <summary>Plugs in a pad of that name; the game's input handler gives it to a player.</summary>
        private static void Connect(string name)
        {
            Console.WriteLine("[connect] " + name);
            ReInput.StandInConnectJoystick(name);
        }

        /// <summary>Unplugs the pad the player holds, if any.</summary>
        private static void Disconnect(string player)
        {
            IList<Joystick> held = ReInput.players.GetPlayer(int.Parse(player, CultureInfo.InvariantCulture)).controllers.Joysticks;
            Console.WriteLine("[disconnect] " + player + (held.Count > 0 ? ":" + held[0].name : " (no pad)"));
            if (held.Count > 0)
            {
                ReInput.StandInDisconnectJoystick(held[0].id);
            }
        }

        /// <summary>Runs frames until the time is up or the game quits, feeding the inputs and plugging pads when their time comes.</summary>
        public static void Run(List<ScriptedInput> inputs, float seconds, List<KeyValuePair<float, Action>> pads = null)
        {
            List<KeyValuePair<float, Action>> events = new List<KeyValuePair<float, Action>>(pads ?? new List<KeyValuePair<float, Action>>());
            foreach (ScriptedInput input in inputs)
            {
                ScriptedInput s = input;
                events.Add(new KeyValuePair<float, Action>(s.Time, () =>
                {
                    Console.WriteLine("[input] " + s.Player + ":" + s.Action + "=" + s.Value.ToString(CultureInfo.InvariantCulture));
                    ReInput.StandInSetAxis(s.Player, s.Action, s.Value);
                }));
                events.Add(new KeyValuePair<float, Action>(s.Time + s.Hold, () => ReInput.StandInRelease(s.Player, s.Action)));
            }
            events.Sort((a, b) => a.Key.CompareTo(b.Key));
            float end = Time.realtimeSinceStartup + seconds;
            int next = 0;
            while (!EngineLoop.QuitRequested && Time.realtimeSinceStartup < end)
            {
                while (next < events.Count && events[next].Key <= Time.realtimeSinceStartup)
                {
                    events[next++].Value();
                }
                EngineLoop.Frame();
            }
        }
    }
}
