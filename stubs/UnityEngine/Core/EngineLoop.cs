// Stand-in only (no engine counterpart): the engine's frame loop on simulated time. It sends the
// messages (Start, FixedUpdate, Update, LateUpdate), runs coroutines and Invoke, and lets the other
// stand-ins (input, tweens, timelines, audio, physics) advance in the same frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs frames on simulated time; the host and the tests call it.</summary>
    public static class EngineLoop
    {
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float FrameTime = 1f / 60f;

        public static event Action BeforeUpdate;
        public static event Action AfterUpdate;
        public static event Action AfterFixedUpdate;
        public static event Action Resetting;

        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static float s_fixedAccumulator;
        internal static bool s_quit;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested
        {
            get { return s_quit; }
        }

        /// <summary>Runs frames until the given simulated (unscaled) seconds pass or the game quits.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (!s_quit && Time.realtimeSinceStartup < end - FrameTime * 0.5f)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds, the game quits or the time is up; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (s_quit || Time.realtimeSinceStartup >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        /// <summary>Forgets every object, routine, scene and time; for tests.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in Object.StandInAllLive().OfType<GameObject>().Where(g => g.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            Object.StandInClearAll();
            s_components.Clear();
            s_routines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            s_fixedAccumulator = 0f;
            s_quit = false;
            Time.StandInReset();
            SceneManager.StandInReset();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.StandInAdvance(FrameTime);
            SceneManager.StandInProcessPending();
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            // No upper limit applies to the fixed steps run here; Unity caps the time one frame
            // may add through Time.maximumDeltaTime.
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                // Time.time and Time.deltaTime keep their frame values during these FixedUpdate
                // calls; in Unity, read from FixedUpdate they give Time.fixedTime and
                // Time.fixedDeltaTime.
                CallOnAll("FixedUpdate");
                ResumeRoutines(Phase.Fixed);
                AfterFixedUpdate?.Invoke();
            }
            RunStarts();
            BeforeUpdate?.Invoke();
            CallOnAll("Update");
            RunInvokes();
            ResumeRoutines(Phase.Update);
            AfterUpdate?.Invoke();
            CallOnAll("LateUpdate");
            ResumeRoutines(Phase.EndOfFrame);
            RunPendingDestroys();
        }

        internal static void Register(Component c)
        {
            s_components.Add(c);
        }

        internal static void Adopt(GameObject go)
        {
            go.m_sceneHandle = SceneManager.StandInLoadingHandle;
        }

        private static void RunStarts()
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_started && mb.isActiveAndEnabled && mb.m_awoken)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start", null);
                }
            }
        }

        private static void CallOnAll(string message)
        {
            s_components.RemoveAll(c => c.m_destroyed);
            foreach (Component c in s_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_started && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, message, null);
                }
            }
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string methodName, int argCount)
        {
            string key = type.FullName + ":" + methodName + ":" + argCount;
            if (!s_methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argCount);
                }
                s_methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name if the behaviour has it; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string methodName, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
            object[] args = new[] { arg };
            if (m == null || (arg == null && m.GetParameters()[0].ParameterType.IsValueType))
            {
                m = FindMethod(mb.GetType(), methodName, 0);
                args = null;
            }
            if (m == null)
            {
                return false;
            }
            object result;
            try
            {
                result = m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
            {
                StartCoroutine(mb, routine);
            }
            return true;
        }

        internal static void CallScriptableMessage(ScriptableObject so, string methodName)
        {
            MethodInfo m = FindMethod(so.GetType(), methodName, 0);
            if (m != null)
            {
                m.Invoke(so, null);
            }
        }

        // ---- coroutines ----

        private enum Phase
        {
            Update,
            Fixed,
            EndOfFrame
        }

        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public Coroutine Handle;
            public object Waiting;
            public Phase WaitPhase;
            public int WaitFrame;
            public float ResumeTime;
            public bool Done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Routine r = new Routine { Owner = owner };
            r.Handle = new Coroutine(() => r.Done);
            r.Stack.Push(routine);
            s_routines.Add(r);
            Step(r);
            return r.Handle;
        }

        private static void Step(Routine r)
        {
            while (!r.Done)
            {
                if (r.Stack.Count == 0)
                {
                    Finish(r);
                    return;
                }
                IEnumerator top = r.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(r);
                    return;
                }
                if (r.Done)
                {
                    return;
                }
                if (!more)
                {
                    r.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    r.Stack.Push(nested);
                    continue;
                }
                r.Waiting = current;
                r.WaitFrame = Time.frameCount;
                r.WaitPhase = current is WaitForEndOfFrame ? Phase.EndOfFrame : current is WaitForFixedUpdate ? Phase.Fixed : Phase.Update;
                if (current is WaitForSeconds wait)
                {
                    r.ResumeTime = Time.time + wait.m_Seconds;
                }
                return;
            }
        }

        private static void Finish(Routine r)
        {
            r.Done = true;
            s_routines.Remove(r);
        }

        private static bool Ready(Routine r, Phase phase)
        {
            if (r.WaitPhase != phase)
            {
                return false;
            }
            object w = r.Waiting;
            if (phase == Phase.Update && r.WaitFrame >= Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= r.ResumeTime;
            }
            if (w is Coroutine other)
            {
                return other.IsDone;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        private static void ResumeRoutines(Phase phase)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (!r.Done && r.Owner != null && Ready(r, phase))
                {
                    Step(r);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine which)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.Owner == owner && ReferenceEquals(r.Handle, which))
                {
                    Finish(r);
                }
            }
        }

        internal static void StopCoroutinesOf(Component owner)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (ReferenceEquals(r.Owner, owner))
                {
                    Finish(r);
                }
            }
        }

        // ---- Invoke ----

        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.Target == null)
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.Time || !s_invokes.Contains(e))
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Time += e.Repeat;
                }
                else
                {
                    s_invokes.Remove(e);
                }
                CallMessage(e.Target, e.Method, null);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunPendingDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in s_pendingDestroy.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    s_pendingDestroy.Remove(entry);
                    if (entry.Key != null)
                    {
                        entry.Key.DestroyNow();
                    }
                }
            }
        }
    }

    /// <summary>Simulated time; EngineLoop advances it.</summary>
    public static class Time
    {
        private static float s_timeScale = 1f;
        private static float s_levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - s_levelLoadTime; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void StandInAdvance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_timeScale;
            time += deltaTime;
            // fixedTime simply equals time after each frame here; in Unity it is the start time of
            // the latest fixed step and advances in fixedDeltaTime steps.
            fixedTime = time;
            unscaledTime += dt;
            // realtimeSinceStartup follows the simulated frame time here, not the wall clock as in
            // Unity, so Run and RunUntil measure simulated seconds.
            realtimeSinceStartup += dt;
        }

        internal static void StandInLevelLoaded()
        {
            s_levelLoadTime = time;
        }

        internal static void StandInReset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
            s_levelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
        }
    }
}
