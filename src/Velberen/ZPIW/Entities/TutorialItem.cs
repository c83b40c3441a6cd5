/*
 * Per-item tutorial settings that act only in Historia mode and in levels whose level data marks a
 * tutorial. DoTutorialActions asks EventManager's dialogue box manager to show a dialogue, and its
 * informative mark manager to show an arrow. Each is optional and anchored to this transform, and
 * a missing manager is logged as an error. DisableTutorialItem turns enemy spawning and time
 * counting back on when m_resumeNormalLevelBehaviour is set. The Odin FoldoutGroup and ShowIf
 * attributes only group fields and hide them in the inspector unless their toggle is on.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(Item))]
    public class TutorialItem : MonoBehaviour
    {
        public GlobalGameStats m_globalGameStats;
        
        //Volver al comportamiento normal de los enemigos
        public bool m_resumeNormalLevelBehaviour;
        public BoolVariable m_canCountTime;
        public BoolVariable m_canSpawnEnemies;
        
        //DIALOGUE
        [FoldoutGroup("Dialogo")]
        public bool m_dialogue;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public string m_textId;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public float m_fontScale;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public float m_maxTextWidth;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public float m_timeToShowDialogue;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public float m_dialogueDuration;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public Color m_backgroundColor;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        public Color m_textColor;
        [FoldoutGroup("Dialogo")]
        [ShowIf("m_dialogue", true)]
        //Si hay informativeMakr, nos interesa posicionar el cuadro debajo y 
        //vamos a tener que colocarlo con el Y contraria
        public Vector2 m_offsetDialoguePosition;
            
        //INFORMATIVEMARK
        [FoldoutGroup("Flecha Informativa")]
        public bool m_arrow;
        [FoldoutGroup("Flecha Informativa")]
        [ShowIf("m_arrow", true)]
        public float m_timeToShowArrow;
        [FoldoutGroup("Flecha Informativa")]
        [ShowIf("m_arrow", true)]
        public float m_arrowDuration;
        /// <summary>
        /// Passed as the last argument to GetArrowInformativeMark, which decides what waiting
        /// means.
        /// </summary>
        [FoldoutGroup("Flecha Informativa")]
        [ShowIf("m_arrow", true)]
        public bool m_waitToObjectInactive;
        [FoldoutGroup("Flecha Informativa")]
        [ShowIf("m_arrow", true)]
        public Vector3 m_offsetArrowPosition;


        public void DisableTutorialItem()
        {
            // All three conditions must hold. If m_resumeNormalLevelBehaviour is false, nothing
            // changes and both flags keep whatever values they already had.
            if (m_resumeNormalLevelBehaviour && m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia && LevelManager.Instance.m_levelData.m_nivelConTutorial)
            {
                m_canCountTime.Value = true;
                    
                m_canSpawnEnemies.Value = true;
            }
        }

        public void DoTutorialActions()
        {
            // Outside Historia mode, or in a level without a tutorial, the item shows nothing.
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia &&
                LevelManager.Instance.m_levelData.m_nivelConTutorial)
            {
                if (m_dialogue)
                {
                    if (EventManager.Instance.m_dialogueBoxManager != null)
                    {
                        Debug.Log("Muestra dialogo");
                        
                        // Arguments run transform, text id, delay, duration, max width, background
                        // and text colours, a zero Vector3, the Vector2 offset, then font scale.
                        EventManager.Instance.m_dialogueBoxManager.ShowDialogueBox(transform, m_textId, m_timeToShowDialogue, m_dialogueDuration, m_maxTextWidth, m_backgroundColor, m_textColor, Vector3.zero, m_offsetDialoguePosition, m_fontScale);
                    }
                    else
                    {
                        Debug.LogError("EventManager no tiene un DialogueBox asociado");
                    }
                }

                // Checked separately from the dialogue, so an item can show both, either or
                // neither.
                if (m_arrow)
                {
                    if (EventManager.Instance.m_informativeMarkManager != null)
                    {
                        EventManager.Instance.m_informativeMarkManager.GetArrowInformativeMark(m_offsetArrowPosition, transform, m_timeToShowArrow, m_arrowDuration, m_waitToObjectInactive);
                    }
                    else
                    {
                        Debug.LogError("EventManager no tiene un InformativeMarkManager asociado");
                    }
                }
            }
        }
    }

}
