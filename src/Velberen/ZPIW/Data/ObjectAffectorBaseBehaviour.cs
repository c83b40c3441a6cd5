/*
 * Base for the object-affecting behaviours. Initialize resolves a name to a scene object through
 * the CutSceneObjectsContainer on the canvas tagged "CinematicaCanvas" and exposes the result
 * through AffectedObject.
 */
namespace Velberen.ZPIW.Data
{
	using UnityEngine;
	using UnityEngine.Playables;
	using UnityEngine.Timeline;
    using Velberen.ZPIW.Managers;

	public class ObjectAffectorBaseBehaviour : PlayableBehaviour
	{
        private GameObject m_affectedObject;

		public ObjectAffectorBaseBehaviour()
		{
		}

        protected GameObject AffectedObject
        {
            get { return m_affectedObject; }
        }

        protected void Initialize(string objName)
        {
            // The lookup happens only in Play mode. During edit-time Timeline preview,
            // AffectedObject stays null, so derived behaviours log their warning and skip their
            // work.
            if (Application.isPlaying)
            {
                CutSceneObjectsContainer auxContainer = GameObject.FindGameObjectWithTag("CinematicaCanvas").GetComponent<CutSceneObjectsContainer>();
                m_affectedObject = auxContainer.GetObject(objName);
            }
        }
	}
}
