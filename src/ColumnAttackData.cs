/*
 * Plain serializable data holders for column-based attacks: a melee attack that uses a taken
 * column, a rolling column, and the column's death sequence. They contain only fields and no
 * behaviour. ColumnData and RollingCollumn nest a DeathWithColumn, and ColumnData also nests a
 * MeleeAttack, so one instance carries a whole attack's settings.
 */
using System;
using Velberen.Plugins.Data;
using UnityEngine;

/// <summary>
/// [Serializable] lets Unity save this plain class and edit it inline wherever a component field
/// holds one.
/// </summary>
[Serializable]
public class MeleeAttackTimes
{
    /// <summary>
    /// Four countdown values that can be tracked separately for one melee swing.
    /// </summary>
    public float m_remainingTime;
    public float m_remainingTimeToHit;
    public float m_remainingTimeToParticles;
    public float m_remainingTimeToSound;
}

[Serializable]
public class ColumnData
{
    public Vector3 m_position;
    public string m_meshColumnName;
    public float m_takeColumnFrame;
    public float m_attackHideColumnFrame;
    public string m_takeColumnEventName;
    public MeleeAttack m_meleeAttack;
    /// <summary>
    /// Shares its type with RollingCollumn.m_death, so both column attacks configure their ending
    /// the same way.
    /// </summary>
    public DeathWithColumn m_death;
}

[Serializable]
public class MeleeAttack
{
    public float m_runDistance;
    public float m_attackDistance;
    public float m_damageRadius;
    public float m_attackFrame;
    public float m_attackParticleFrame;
    public GameObject m_attackParticles;
    public AudioData m_attackSound;
    public string m_startEvent;
    public string m_attackEventName;
}

[Serializable]
public class DeathWithColumn
{
    public float m_frameToHideColumn;
    public GameObject m_particles;
    public AudioData m_sound;
}

[Serializable]
public class RollingCollumn
{
    public Vector3 m_position;
    public float m_damageRadius;
    public Vector2 m_distanciaEsquiva;
    public float m_takeColumnFrame;
    public string m_meshName;
    public GameObject m_rollingParticles;
    public AudioData m_rollingSound;
    public string m_meshColumnName;
    public string m_takeColumnEventName;
    public string m_startRollingForwardsEventName;
    public string m_startRollingBackwardsEventName;
    public float m_minDistanceToDodge;
    public float m_maxDistanceToDodge;
    public float m_cameraMaxAngles;
    public float m_cameraYOffset;
    public float m_cameraZOffset;
    public float m_cameraBlendTime;
    public float m_cameraBoundDistance;
    public float m_cameraBoundZRatio;
    public DeathWithColumn m_death;
}
