namespace Velberen.ZPIW.Data
{
    /// <summary>
    /// The kind of an enemy's AI behaviour.
    /// </summary>
    public enum BehaviourType
    {
        Agarrar,
        Arremeter,
        ArremeterSiempre,
        Avanzar,
        Cruzar,
        Parado,
        Cuervo,
        Zigzagear,
        CuerpoACuerpo,
        Asustado
    }
}
