namespace Velberen.ZPIW
{
    /// <summary>
    /// Anything that shots, explosions and attacks can hurt.
    /// </summary>
    public interface IDamageable
    {
        void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0);
    }
}
