namespace Velberen.ZPIW
{
    /// <summary>
    /// How a hit deals its damage: a plain hit, fire, or a bomb from the front or the rear.
    /// </summary>
    public enum DamageType
    {
        Normal,
        Fire,
        BombFrontal,
        BombRear
    }
}
