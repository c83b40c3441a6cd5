// A cut-scene track of the game's own moves the object it names, on the timeline's clock.
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the "Engine" collection so it never runs alongside the other engine tests.
    /// </summary>
    [Collection("Engine")]
    public class CutSceneTrackTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset loop.
        /// </summary>
        public CutSceneTrackTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void MoveTrackMovesTheNamedObjectToTheClipsTargetByTheClipsEnd()
        {
            GameObject canvas = new GameObject("CinematicaCanvas", typeof(Canvas));
            // The canvas stays inactive until its tag and objects container are set, so code run
            // on activation finds both.
            canvas.SetActive(false);
            canvas.tag = "CinematicaCanvas";
            GameObject sign = new GameObject("Cartel");
            sign.transform.SetParent(canvas.transform);
            canvas.AddComponent<CutSceneObjectsContainer>().m_cutSceneObjects = new System.Collections.Generic.List<GameObject> { sign };
            canvas.SetActive(true);

            TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            MoveClip clip = (MoveClip)timeline.CreateTrack<MoveObjectAffectorTrack>(null, "Mover").CreateDefaultClip().asset;
            clip.m_template.m_name = "Cartel";
            clip.m_template.m_velocity = 5f;
            clip.m_template.m_final = new Vector2(3f, 4f);

            PlayableDirector director = new GameObject("Director").AddComponent<PlayableDirector>();
            director.extrapolationMode = DirectorWrapMode.None;
            director.Play(timeline);
            EngineLoop.Run(0.5f);
            // After 0.5 s at 5 units per second the sign has covered 2.5 of the 5-unit path to
            // (-3, 4), so y is about 2.5 × 4 / 5 = 2.
            Assert.InRange(sign.transform.localPosition.y, 1.5f, 2.5f);
            // The extra second runs past the clip's end, so the exact target can be checked.
            EngineLoop.Run(1f);

            // The designer's X is mirrored; 5 units at 5 per second take one second.
            Assert.Equal(new Vector3(-3f, 4f, 0f), sign.transform.localPosition);
        }
    }
}
