/*
 * Abstract memberless base that event actions extend; event arrays hold it.
 */
using System;

[Serializable]
public abstract class EventActionRaw {
}
