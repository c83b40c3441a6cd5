/*
 * Empty serializable class with no fields, so it carries no data.
 */
namespace PelvaNix.XMLSerialization
{
    using System;
    [Serializable]
    public class EnemyAnimationAssigner
    {
    }
}
