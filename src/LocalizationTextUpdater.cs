/*
 * Holds inspector settings for localization updates: an update-at-start flag, a strings container,
 * an updating flag and an XML path.
 */
using PelvaNix.Multilanguage;
using Sirenix.OdinInspector;
using UnityEngine;

public class LocalizationTextUpdater : MonoBehaviour
{
    public bool                             m_updatesAtStart;
    public MultilanguageStringsContainer    m_localizationStringContainer;

    [SerializeField] private bool m_isUpdating = default;

    [Title("XML parameters")]
    public string m_xmlPath = "/StreamingAssets/Localization";
}
