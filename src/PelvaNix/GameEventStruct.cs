namespace PelvaNix
{
    /// <summary>
    /// One event and the response a GameEventHolders listener runs when it is raised.
    /// </summary>
    [System.Serializable]
    public struct GameEventStruct
    {
        public GameEvent m_gameEvent;
        public GameResponse m_unityEvent;
    }
}
