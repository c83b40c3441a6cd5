// Stand-in helper (own code, no engine counterpart): components advanced on EngineLoop.AfterUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Components ticked after the scripts' Update each frame; emptied on EngineLoop.Resetting.</summary>
    internal sealed class StandInTickList<T> where T : class
    {
        private readonly List<T> m_items = new List<T>();
        private readonly Action<T> m_tick;
        private bool m_hooked;

        public StandInTickList(Action<T> tick)
        {
            m_tick = tick;
        }

        public void Add(T item)
        {
            if (!m_items.Contains(item))
            {
                m_items.Add(item);
            }
            if (!m_hooked)
            {
                m_hooked = true;
                EngineLoop.AfterUpdate += Tick;
                EngineLoop.Resetting += Clear;
            }
        }

        public void Remove(T item)
        {
            m_items.Remove(item);
        }

        private void Tick()
        {
            foreach (T item in m_items.ToArray())
            {
                m_tick(item);
            }
        }

        private void Clear()
        {
            m_items.Clear();
            EngineLoop.AfterUpdate -= Tick;
            EngineLoop.Resetting -= Clear;
            m_hooked = false;
        }
    }
}
