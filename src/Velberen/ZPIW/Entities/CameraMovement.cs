/*
 * Keeps the camera rig following one or two players along the world x axis. LateUpdate picks a
 * mode each frame: CorrectCamera slides the rig once player 1 strays past a horizontal dead zone,
 * while CorrectMultiplayerCamera also dollies the child main camera along its local z to fit both
 * players and recentres on their midpoint. The direction factors it computes are written to shared
 * variables, CheckPlayersStatus drops dead players so following falls back to one player, and
 * CameraOrientation toggles CanCorrectCamera and writes m_referenceDepth.
 */
using UnityEngine;
using DG.Tweening;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    public class CameraMovement : MonoBehaviour
    {
        public BoolReference m_multiplayerModeEnabled;
        public FloatReference m_maxPlayerOffset;
        public FloatReference m_maxMultiplayerOffset;
        public FloatReference m_cameraSpeed;
        public BoolVariable m_isPaused;
        /// <summary>
        /// Only read in this class; the multiplayer branch depends on it being current.
        /// </summary>
        public FloatVariable m_distanceBetweenPlayers;
        public FloatVariable m_maxDistanceBetweenPlayers;
        public FloatVariable m_player1DirectionFactor;
        public FloatVariable m_player2DirectionFactor;
        public Transform m_player1Target;
        public Transform m_player2Target;

        [HideInInspector]
        public Vector3 m_cameraTargetPosition;

        [HideInInspector]
        public float m_xMin, m_xMax;

        /// <summary>
        /// Set by CameraOrientation to the z of each orientation event; this class does not read
        /// it.
        /// </summary>
        [HideInInspector]
        public float m_referenceDepth;

        private Vector3 m_targetDirection;
        private Vector3 m_referencePoint;
        private Vector3 m_middlePoint;

        private BoolVariable m_levelEnded;

        /// <summary>
        /// Sign of the followed player's x offset from the reference point: 1 when to the right, -1
        /// otherwise, including exactly zero.
        /// </summary>
        private float m_directionFactor = 1;
        private float m_distanceFactor = 1;

        private PlayerHealthManager m_player1Health;
        private PlayerHealthManager m_player2Health;

        /// <summary>
        /// When false, no following happens; CameraOrientation clears it during static mode and
        /// cinematics.
        /// </summary>
        private bool m_canCorrectCamera;

        public bool CanCorrectCamera
        {
            get
            {
                return m_canCorrectCamera;
            }

            set
            {
                m_canCorrectCamera = value;
            }
        }

        /// <summary>
        /// Runs after Update, so players have already moved this frame. Nothing happens while
        /// paused; with correction disabled in multiplayer, the inner camera is still eased back to
        /// its local origin.
        /// </summary>
        private void LateUpdate()
        {
            

            if (m_isPaused.Value)
                return;

            if (m_canCorrectCamera && m_player1Target != null)
            {
                // Multiplayer handling needs both targets; once CheckPlayersStatus nulls player 2,
                // later frames fall through to CorrectCamera.
                if (m_multiplayerModeEnabled.Value && m_player2Target != null)
                {
                    CorrectMultiplayerCamera();
                    CheckPlayersStatus();
                }
                else
                    CorrectCamera();
            }
            else if (m_multiplayerModeEnabled.Value && m_player2Target != null)
            {
                SetInnerCameraToOrigin();
            }
        }

        /// <summary>
        /// Projects the camera forward by its distance to player 1 to get a reference point, and
        /// moves only when the player's x offset from it exceeds m_maxPlayerOffset. Example: limit
        /// 2, player 3.5 right of the reference point, so the factor is 1 and the target is 1.5
        /// units right of the current rig position.
        /// </summary>
        private void CorrectCamera()
        {
            float distanceFromCamera = Vector3.Distance(transform.position, m_player1Target.position);
            m_referencePoint = transform.position + transform.forward.normalized * distanceFromCamera;

            m_targetDirection = m_player1Target.position - m_referencePoint;
            
            if (m_targetDirection.x > 0)
                m_directionFactor = 1;
            else
                m_directionFactor = -1;

            m_player1DirectionFactor.Value = m_directionFactor;

            if (Mathf.Abs(m_targetDirection.x) > m_maxPlayerOffset.Value)
            {                
                float distanceFromCenter = Mathf.Abs(m_targetDirection.x) - m_maxPlayerOffset.Value;
                m_cameraTargetPosition = transform.position + Vector3.right * distanceFromCenter * m_directionFactor;

                MoveCameraToTarget();

                // Leftover multiplayer zoom is undone once the main camera's world z is more than
                // 0.01 from zero.
                if (System.Math.Abs(Camera.main.transform.position.z) > 0.01f)
                {
                    SetInnerCameraToOrigin();
                }
            }
        }

        /// <summary>
        /// Builds the same forward reference point from player 1, then takes each player's signed x
        /// offset from it.
        /// </summary>
        private void CorrectMultiplayerCamera()
        {
            float distanceFromCenter;
            float distanceBetweenPlayers = m_distanceBetweenPlayers.Value;

            float distanceFromCamera = Vector3.Distance(transform.position, m_player1Target.position);
            m_referencePoint = transform.position + transform.forward.normalized * distanceFromCamera;

            float player1TargetDistanceFromCamera = (m_player1Target.position - m_referencePoint).x;
            float player2TargetDistanceFromCamera = (m_player2Target.position - m_referencePoint).x;
            
            if(player1TargetDistanceFromCamera > 0)
                m_player1DirectionFactor.Value = 1;
            else
                m_player1DirectionFactor.Value = -1;

            if (player2TargetDistanceFromCamera > 0)
                m_player2DirectionFactor.Value = 1;
            else
                m_player2DirectionFactor.Value = -1;
            
            // Zoom-and-centre case: both players past the limit, or further apart than twice the
            // limit.
            if ((Mathf.Abs(player1TargetDistanceFromCamera) > m_maxMultiplayerOffset.Value && Mathf.Abs(player2TargetDistanceFromCamera) > m_maxMultiplayerOffset.Value) || distanceBetweenPlayers > m_maxMultiplayerOffset.Value * 2)
            {
                // Zoom depth is the sum of both excesses: limit 3 with offsets -4 and +5 gives 1 +
                // 2 = 3, so the inner camera heads toward local z -3.
                distanceFromCenter = Mathf.Abs(player1TargetDistanceFromCamera) - m_maxMultiplayerOffset.Value + (Mathf.Abs(player2TargetDistanceFromCamera) - m_maxMultiplayerOffset.Value);

                Camera.main.transform.localPosition = Vector3.MoveTowards(Camera.main.transform.localPosition, Vector3.forward * -distanceFromCenter, m_cameraSpeed.Value * Time.deltaTime);

                // The midpoint lies half the player distance from player 1, on the side opposite
                // its direction factor; the rig then shifts so the reference point's x lands on
                // it.
                m_middlePoint = m_player1Target.transform.position + Vector3.right * distanceBetweenPlayers * 0.5f * -m_player1DirectionFactor.Value;
                distanceFromCenter = m_referencePoint.x - m_middlePoint.x;

                m_cameraTargetPosition = new Vector3(transform.position.x - distanceFromCenter, transform.position.y, transform.position.z);

                MoveCameraToTarget();
            }
            else if (Mathf.Abs(player1TargetDistanceFromCamera) > m_maxMultiplayerOffset.Value || Mathf.Abs(player2TargetDistanceFromCamera) > m_maxMultiplayerOffset.Value)
            {
                if (distanceBetweenPlayers < m_maxMultiplayerOffset.Value * 2)
                {
                    float playerDistance;

                    if (Mathf.Abs(player1TargetDistanceFromCamera) >= Mathf.Abs(player2TargetDistanceFromCamera))
                    {
                        playerDistance = player1TargetDistanceFromCamera;
                        m_directionFactor = m_player1DirectionFactor.Value;
                    }
                    else
                    {
                        playerDistance = player2TargetDistanceFromCamera;
                        m_directionFactor = m_player2DirectionFactor.Value;
                    }


                    distanceFromCenter = Mathf.Abs(playerDistance) - m_maxMultiplayerOffset.Value;

                    m_cameraTargetPosition = transform.position + Vector3.right * distanceFromCenter * m_directionFactor;

                    MoveCameraToTarget();
                }
            }
        }

        

        /// <summary>
        /// Caches the health managers on first use. Player 2's death is checked first; if player 1
        /// dies, player 2 is promoted to m_player1Target so the single-player path follows the
        /// survivor.
        /// </summary>
        private void CheckPlayersStatus()
        {
            if(m_player1Health == null)
            {
                m_player1Health = m_player1Target.GetComponent<PlayerHealthManager>();
            }

            if (m_player2Health == null)
            {
                m_player2Health = m_player2Target.GetComponent<PlayerHealthManager>();
            }

            if (m_player2Health.m_playerIsDead.Value)
            {
                m_player2Target = null;
            }
            else if (m_player1Health.m_playerIsDead.Value)
            {
                m_player1Target = m_player2Target;
                m_player2Target = null;
            }

        }

        /// <summary>
        /// Steps at most m_cameraSpeed units per second toward m_cameraTargetPosition, so large
        /// jumps are spread over several frames.
        /// </summary>
        public void MoveCameraToTarget()
        {
            transform.position = Vector3.MoveTowards(transform.position, m_cameraTargetPosition, m_cameraSpeed.Value * Time.deltaTime);
        }

        /// <summary>
        /// Moves the main camera's local position toward zero by up to m_cameraSpeed units per
        /// call, with no Time.deltaTime factor.
        /// </summary>
        public void SetInnerCameraToOrigin()
        {
            Camera.main.transform.localPosition = Vector3.MoveTowards(Camera.main.transform.localPosition, Vector3.zero, m_cameraSpeed.Value);
        }

        /// <summary>
        /// Editor only: a blue sphere at the last reference point and, in multiplayer, a red one at
        /// the last midpoint.
        /// </summary>
        public void OnDrawGizmos()
        {
            Vector3 position = m_referencePoint;

            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(position, 0.5f);

            if (m_multiplayerModeEnabled.Value)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(m_middlePoint, 0.5f);
            }
        }
    }
}
