/*
 * Draws a boss's energy as a row of point images, each with a child image that pulses white, and
 * removes points as damage comes in. Initialize builds the point arrays and a fresh, empty
 * VitalZone. SetEnergyParameters then adds maximum energy to that zone, and OnVisible slides the
 * points into place. OnDamageReceived lowers the zone's energy, and DrawEnergyPoints maps the
 * zone's 0–1 energy onto a point count and disables the points past it. A per-point scale pulse
 * plays unless the appear animation or an earlier pulse is still running, and tracked tweens can
 * be paused and resumed together.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public abstract class BossBaseEnergyPanel : AUIScreenController<IScreenProperties>
    {
        #region Protected Classes
        [System.Serializable]
        protected class VitalZone
        {
            #region Serialized Fields
            [SerializeField]
            private string m_name;
            [SerializeField]
            private int m_maxEnergy;
            [SerializeField]
            private int m_currentEnergy;
            #endregion

            #region Properties
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }
            public int MaxEnergy
            {
                get { return m_maxEnergy; }
                set { m_maxEnergy = value; }
            }
            public int CurrentEnergy
            {
                get { return m_currentEnergy; }
                set { m_currentEnergy = value; }
            }
            public float CurrentEnergy01
            {
                // The division is done in floats, so a MaxEnergy of 0 yields NaN or infinity
                // rather than throwing.
                get { return (float)m_currentEnergy / (float)m_maxEnergy; }
            }
            #endregion
        }
        #endregion

        #region  Serialized Fields
        [SerializeField]
        private Image[] m_energyPoints;
        [SerializeField]
        protected VitalZone m_vitalZoneDrawn;
        #endregion

        #region Public Fields
        public bool m_hideWhenNoMoreEnergy;
        #endregion

        #region Protected Fields
        /// <summary>
        /// Holds the first child Image of each energy point, with the same indices as
        /// m_energyPoints; it is filled in Initialize.
        /// </summary>
        protected Image[] m_whiteEnergyPoints;

        /// <summary>
        /// Starts true so damage pulses are skipped until the appear tween of the last visible
        /// point completes or is killed.
        /// </summary>
        protected bool m_isAppearing = true;
        /// <summary>
        /// Set while a set of damage pulses is running, so a hit that arrives during it redraws the
        /// points but starts no second set.
        /// </summary>
        protected bool m_isTweeningDamage;

        protected int m_maxEnergyPointsCount, m_currentEnergyPointsCount;

        /// <summary>
        /// Tweens currently running on the points; each one removes itself from the list on
        /// completion, so PauseTweens and UnpauseTweens reach the live ones.
        /// </summary>
        protected List<Tween> m_energyPointsTweens;
        #endregion
        #region Properties
        protected float CurrentEnergyPointsCount01
        {
            get { return (float)m_currentEnergyPointsCount / (float)m_maxEnergyPointsCount; }
            // The setter scales 0–1 onto 0..m_maxEnergyPointsCount and rounds up with CeilToInt.
            // For example, with 10 points and a value of 0.31, the mapped 3.1 becomes 4, so a
            // point stays visible while any part of its share of energy remains.
            set
            {
                int normalizedValue = Mathf.CeilToInt(value.Map(0, 1, 0, m_maxEnergyPointsCount));
                if (normalizedValue != m_currentEnergyPointsCount)
                {
                    m_currentEnergyPointsCount = normalizedValue;
                }
            }
        }
        #endregion
        #region Inherited methods
        /// <summary>
        /// Each energy point must have a child at index 0 that carries an Image. The drawn zone is
        /// replaced by an empty one here, so any serialized values are discarded and
        /// SetEnergyParameters has to be called afterwards.
        /// </summary>
        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            m_vitalZoneDrawn = new VitalZone();

            m_whiteEnergyPoints = new Image[m_energyPoints.Length];
            m_maxEnergyPointsCount = m_energyPoints.Length;
            m_currentEnergyPointsCount = m_maxEnergyPointsCount;
            m_energyPointsTweens = new List<Tween>();

            for (int i = 0; i < m_energyPoints.Length; i++)
            {
                m_whiteEnergyPoints[i] = m_energyPoints[i].rectTransform.GetChild(0).GetComponent<Image>();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds to the maximum instead of setting it, so two calls of 50 give 100, and refills the
        /// current energy to the new maximum.
        /// </summary>
        public void SetEnergyParameters(int maxEnergy)
        {
            m_vitalZoneDrawn.MaxEnergy += maxEnergy;
            m_vitalZoneDrawn.CurrentEnergy = m_vitalZoneDrawn.MaxEnergy;
        }

        public void PauseTweens()
        {
            for (int i = 0; i < m_energyPointsTweens.Count; i++)
            {
                m_energyPointsTweens[i].Pause();
            }
        }

        public void UnpauseTweens()
        {
            for (int i = 0; i < m_energyPointsTweens.Count; i++)
            {
                m_energyPointsTweens[i].Play();
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Each point is lowered by 200 local units and then tweens to local Y 0 over 0.25*(i+1)
        /// seconds, so point 0 lands after 0.25 s and point 3 after 1 s. The last point that is
        /// currently visible clears m_isAppearing when its tween completes or is killed.
        /// </summary>
        protected override void OnVisible()
        {
            base.OnVisible();
            m_isAppearing = true;
            for (int i = 0; i < m_energyPoints.Length; i++)
            {
                m_energyPoints[i].rectTransform.localPosition -= new Vector3(0, 200);
                Tween appearTween = m_energyPoints[i].rectTransform.DOLocalMoveY(0, 0.25f * (i+1)).SetEase(Ease.OutElastic);
                m_energyPointsTweens.Add(appearTween);
                // If m_currentEnergyPointsCount is 0, no point matches this test and m_isAppearing
                // stays true.
                if(i == m_currentEnergyPointsCount - 1)
                {
                    appearTween.onComplete = appearTween.onKill = () =>
                    {
                        m_isAppearing = false;
                        m_energyPointsTweens.Remove(appearTween);
                    };
                }
                else
                {
                    appearTween.onComplete = () =>
                    {
                        m_energyPointsTweens.Remove(appearTween);
                    };
                }
                
                // Fades the white overlay to alpha 0 over 3 s and back, looping forever. This
                // tween is not added to m_energyPointsTweens, so PauseTweens does not reach it.
                m_whiteEnergyPoints[i].DOFade(0, 3).SetLoops(-1, LoopType.Yoyo);

            }
        }

        /// <summary>
        /// zoneCurrentEnergy is the zone's energy after the hit. When it is negative, amount is cut
        /// to what was left: with 5 remaining and a hit of 8, the value -3 + 8 makes the bar drop
        /// by 5.
        /// </summary>
        public virtual void OnDamageReceived(string zoneName, int zoneCurrentEnergy, int amount, bool changesEnergyBar)
        {
            if (changesEnergyBar)
            {
                if (zoneCurrentEnergy < 0)
                {
                    amount = zoneCurrentEnergy + amount;
                }
                
                m_vitalZoneDrawn.CurrentEnergy -= amount;
            }
            // Redraws even when changesEnergyBar is false, which lets a subclass swap the drawn
            // zone first and still update the points.
            DrawEnergyPoints();
            if(!m_isAppearing && !m_isTweeningDamage)
            {
                // Uses the point count after the redraw. With 4 points, baseScale is 0.25, and
                // points 0–3 pulse to 1.25, 1.5, 1.75 and 2 times their size for 0.1 s out and 0.1
                // s back.
                float baseScale = 1f/m_currentEnergyPointsCount;
                m_isTweeningDamage = true;
                for (int i = 0; i < m_currentEnergyPointsCount; i++)
                {
                    if (m_energyPoints[i].gameObject.activeInHierarchy)
                    {
                        Tween damageScaleTween = m_energyPoints[i].rectTransform.DOScale(1 + baseScale * (i + 1), .1f).SetLoops(2, LoopType.Yoyo);
                        m_energyPointsTweens.Add(damageScaleTween);
                        if (i == m_currentEnergyPointsCount - 1)
                        {
                            damageScaleTween.onComplete = damageScaleTween.onKill = () =>
                            {
                                m_isTweeningDamage = false;
                                m_energyPointsTweens.Remove(damageScaleTween);
                            };
                        }
                        else {
                            damageScaleTween.onComplete = damageScaleTween.onKill = () =>
                            {
                                m_energyPointsTweens.Remove(damageScaleTween);
                            };
                        }
                        // Nothing in this class turns the white overlay back on once a point has
                        // pulsed.
                        m_whiteEnergyPoints[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Only ever shrinks the row, because it acts only when the zone's fraction is below the
        /// fraction of visible points. For example, with 10 points and 37/100 energy, 0.37 is below
        /// 1.0, the count becomes ceil(3.7) = 4, and points at indices 4–9 are disabled. When
        /// energy is at or below 0 and m_hideWhenNoMoreEnergy is set, the panel hides and returns
        /// before disabling any points.
        /// </summary>
        protected void DrawEnergyPoints()
        {
            if (m_vitalZoneDrawn.CurrentEnergy01 < CurrentEnergyPointsCount01)
            {
                CurrentEnergyPointsCount01 = m_vitalZoneDrawn.CurrentEnergy01;
                if (m_vitalZoneDrawn.CurrentEnergy <= 0 && m_hideWhenNoMoreEnergy)
                {
                    Hide();
                    return;
                }

                for (int i = 0; i < m_energyPoints.Length; i++)
                {
                    if (i + 1 > m_currentEnergyPointsCount)
                        m_energyPoints[i].gameObject.SetActive(false);
                }
            }
        }

        protected override void OnPropertiesSet()
        {
        }
        #endregion
        #region Unity Methods
        #endregion

        #region Private Methods
        #endregion
    }
}
