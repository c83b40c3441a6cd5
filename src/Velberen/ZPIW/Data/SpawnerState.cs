namespace Velberen.ZPIW.Data
{
    /// <summary>
    /// Where a spawner stands in its wave: spawning, waiting for its activator, switched off, or
    /// waiting to start again.
    /// </summary>
    public enum SpawnerState
    {
        Activo,
        Inactivo,
        Desactivado,
        Loop
    }
}
