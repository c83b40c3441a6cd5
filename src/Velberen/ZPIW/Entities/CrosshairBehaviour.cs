using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Handle all the behaviours of the crosshair
    /// </summary>
    public class CrosshairBehaviour : MonoBehaviour
    {
        #region Attributes

        /// <summary>
        /// SpriteVariable to get the current sprite to be used
        /// </summary>
        [SerializeField]
        private SpriteVariable m_currentCrosshairAsset = null;

        /// <summary>
        /// Scriptable Object that has the informacion of the last shoot impact hit
        /// </summary>
        [SerializeField]
        private CurrentShootImpactHit m_shootImpactHit = null;

        /// <summary>
        /// Joystick GameObject for fixes it in resolutions
        /// </summary>
        [SerializeField]
        private GameObject m_touchController = null;

        /// <summary>
        /// Movement margin when player moves the mouse. Means how far from the center of the screen will the mouse be able to go
        /// </summary>
        public Vector2 m_movementMargin = new Vector2(20, 20);

        /// <summary>
        /// Touch offset to fix it to the position of the touch and make it smoother
        /// </summary>
        [FoldoutGroup("Mobile devices settings")]
        public Vector2 m_touchOffset;

        /// <summary>
        /// IntReference for getting the player number
        /// </summary>
        public IntReference m_playerNumber = null;

        /// <summary>
        /// Bool object for verifying if the game is paused
        /// </summary>
        public BoolVariable m_isPaused = null;

        /// <summary>
        /// Bool object to check wether if the player has permission to shoot
        /// </summary>
        public BoolVariable m_playerShootPermission = null;

        /// <summary>
        /// Bool object to check whether the gyro aiming is enabled
        /// </summary>
        public BoolVariable m_gyroAimingEnabled = null;

        /// <summary>
        /// Bool object to check wether the simplified control settings is enabled or not
        /// </summary>
        public BoolVariable m_simplifiedControlOption = null;

        /// <summary>
        /// Bool object to check wether the simplified control is enabled or not
        /// </summary>
        public BoolVariable m_simplifiedControlActive = null;

        /// <summary>
        /// Bool object to check that the player is dead so the crosshair will disappear
        /// </summary>
        public BoolVariable m_playerIsDead = null;

        /// <summary>
        /// Target GameObject for checking whether if the mouse is over a TV or not and do certain effects
        /// </summary>
        public GameObject m_tvTarget = null;

        /// <summary>
        /// Base speed set multiplied by the current speed value
        /// </summary>
        public float m_baseSpeed = 300f;

        /// <summary>
        /// Float reference of the crosshair speed
        /// </summary>
        public FloatReference m_crosshairSpeed = null;

        /// <summary>
        /// Float reference of the distance where the TV target will be spawned
        /// </summary>
        public FloatReference m_tvTargetDistance = null;

        /// <summary>
        /// DG.Tweening settings
        /// </summary>
        public FloatReference m_normalBehaviourDuration = null;
        public FloatReference m_normalFadeAlpha = null;
        public FloatReference m_fadeOutAlpha = null;
        public FloatReference m_fadeDuration = null;
        public FloatReference m_scaleDuration = null;
        public FloatReference m_scaleSize = null;

        /// <summary>
        /// Layer mask for raycasting
        /// </summary>
        public LayerMask m_layerMask;

        /// <summary>
        /// Vertical offset for the touch controller
        /// </summary>
        private float m_touchVerticalOffset = 65f;

        /// <summary>
        /// Bool to check wether the crosshair should call OnSetPointToShoot method or not
        /// </summary>
        private bool m_mustRaycast = false;

        /// <summary>
        /// Needed component for several calculations
        /// </summary>
        private Camera m_mainCamera = null;
        private CanvasScaler m_canvasScaler = null;

        /// <summary>
        /// Vector2 for restricting the crosshair movement
        /// </summary>
        private Vector2 m_limits;

        /// <summary>
        /// Rewired player object
        /// </summary>
        private Player m_playerInput = null;

        /// <summary>
        /// Needed component for the DG.Tweening
        /// </summary>
        private Image m_image = null;

        /// <summary>
        /// Fade in color
        /// </summary>
        private Color m_fadeInColor;

        /// <summary>
        /// Instance of the TVTarget
        /// </summary>
        private GameObject m_tvTargetInstance = null;

        /// <summary>
        /// Gyroscope forward and up last vector
        /// </summary>
        private Vector3 m_lastGyroForward;
        private Vector3 m_lastGyroUp;

        /// <summary>
        /// DG.Tweening tweeners for the crosshair animations
        /// </summary>
        private Tweener m_normalBehaviour = null;
        private Tweener m_shootingBehaviour = null;
        private Tweener m_fadeIn = null;
        private Tweener m_fadeOut = null;
        private Tweener m_hide = null;
        private Tweener m_changeWeapon = null;
        private Tweener m_tweenerWhenGamePaused = null;

        #endregion

        const float CrosshairSpeedAugment = 150f;
        Vector2 m_directionForSimplified = new Vector2();
        #region Methods

        /// <summary>
        /// Unity's method. Before the first update
        /// </summary>
        private void Start()
        {
            // Cached for the raycasts. OnSetPointToShoot still calls Camera.main separately for
            // the clip plane.
            m_mainCamera = Camera.main;

            // This must run before any tweener is used. SetActiveState, PauseTweens and
            // ChangeCrosshairSprite all dereference the tweeners built here.
            InitializeCrosshair();
        }

        /// <summary>
        /// Unity's method. When the script is enabled
        /// </summary>
        private void OnEnable()
        {
            //Fix the position at the center
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            //Init the input
            InitInput();
        }

        /// <summary>
        /// Unity's method. When the script is disabled
        /// </summary>
        private void OnDisable()
        {
            //Clear the actions
            m_playerInput.RemoveInputEventDelegate(OnHorizontalMove);
            // Each delegate removed here pairs with an AddInputEventDelegate in InitInput, so
            // enabling and disabling repeatedly never stacks handlers.
            m_playerInput.RemoveInputEventDelegate(OnVerticalMove);
            m_playerInput.RemoveInputEventDelegate(OnShootAnimate);
            m_playerInput.RemoveInputEventDelegate(OnIdleAnimate);
            m_playerInput.RemoveInputEventDelegate(OnRecalibration);
            m_playerInput.RemoveInputEventDelegate(OnHorizontalMoveSimplified);
            m_playerInput.RemoveInputEventDelegate(OnVerticalMoveSimplified);
        }

        /// <summary>
        /// Unity's method. On each frame
        /// </summary>
        private void Update()
        {
            // This stays off until SetRaycastingState(true), so the shoot ray and hit only update
            // while raycasting is requested.
            if (m_mustRaycast)
            {
                OnSetPointToShoot();
            }
        }

        /// <summary>
        /// Method to set the boolean to call OnSetPointToShoot() per frame
        /// </summary>
        public void SetRaycastingState(bool active)
        {
            m_mustRaycast = active;

            if(m_mustRaycast)
            {
                // Raycasting immediately means the stored ray is current on the same frame, not
                // one Update later.
                OnSetPointToShoot();
            }
        }

        /// <summary>
        /// Method to set the active state of the crosshair
        /// </summary>
        /// <param name="active"></param>
        public void SetActiveState(bool active)
        {
            if (active)
            {
                // The fade-out is rewound first so the two fades do not fight over the image
                // alpha. The fade-in then chains into SetNormalBehaviour on completion.
                m_fadeOut.Rewind();
                m_fadeIn.Restart();
            }
            else
            {
                if (m_shootingBehaviour.IsPlaying())
                {
                    m_shootingBehaviour.Rewind();
                    // Rewind restores the scale the tween started from. The scale is also forced
                    // to one so a half-played pulse never leaves the reticle enlarged.
                    transform.localScale = Vector3.one;
                }

                if (m_normalBehaviour.IsPlaying())
                {
                    m_normalBehaviour.Rewind();
                }

                m_fadeOut.Restart();
            }
        }

        /// <summary>
        /// Method to make the alpha of the crosshair go to 0
        /// </summary>
        public void HideCrosshair()
        {
            m_hide.Restart();
        }

        /// <summary>
        /// Method for linking the single event to change the sprite
        /// </summary>
        public void ChangeCrosshairSprite()
        {
            // The shooting pulse is rewound before the punch scale so the two scale tweens do not
            // overlap on the same transform.
            m_shootingBehaviour.Rewind();
            m_image.sprite = m_currentCrosshairAsset.Value;
            m_changeWeapon.Restart();
        }

        /// <summary>
        /// Method to raycast from the crosshair position and store the shoot impact hit
        /// </summary>
        public void OnSetPointToShoot()
        {
            // The reticle's world position is used as a screen point. This assumes the canvas maps
            // world units to pixels, as an overlay canvas does.
            Vector3 center = new Vector3(m_image.rectTransform.position.x, m_image.rectTransform.position.y, Camera.main.nearClipPlane);
            RaycastHit hit = new RaycastHit();
            Ray ray = m_mainCamera.ScreenPointToRay(center);
            m_shootImpactHit.Ray = ray;
            // When nothing is hit, Hit keeps its previous value while Ray is always overwritten,
            // so the two can describe different frames.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_layerMask))
            {
                m_shootImpactHit.Hit = hit;
            }
        }

        /// <summary>
        /// Method to check if the player is dead and shut down the crosshair
        /// </summary>
        public void CheckIfPlayerIsDead()
        {
            if (m_playerIsDead.Value)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Method for pausing the crosshair animations
        /// </summary>
        public void PauseTweens()
        {
            // Only the first playing tween in this order is paused and remembered. Any other tween
            // playing at the same moment keeps running.
            m_tweenerWhenGamePaused = null;
            if (m_normalBehaviour.IsPlaying())
            {
                m_normalBehaviour.Pause();
                // The paused tweener is remembered so ResumeTweens can restart exactly that one.
                m_tweenerWhenGamePaused = m_normalBehaviour;
            }
            else if (m_shootingBehaviour.IsPlaying())
            {
                m_shootingBehaviour.Pause();
                m_tweenerWhenGamePaused = m_shootingBehaviour;
            }
            else if (m_fadeIn.IsPlaying())
            {
                m_fadeIn.Pause();
                m_tweenerWhenGamePaused = m_fadeIn;
            }
            else if (m_fadeOut.IsPlaying())
            {
                m_fadeOut.Pause();
                m_tweenerWhenGamePaused = m_fadeOut;
            }
            else if (m_hide.IsPlaying())
            {
                m_hide.Pause();
                m_tweenerWhenGamePaused = m_hide;
            }
            else if (m_changeWeapon.IsPlaying())
            {
                m_changeWeapon.Pause();
                m_tweenerWhenGamePaused = m_changeWeapon;
            }
        }

        /// <summary>
        /// Method for resuming the crosshair animations
        /// </summary>
        public void ResumeTweens()
        {
            // The looping shooting pulse is not resumed. The reticle returns to idle instead,
            // since the shoot button may have been released during the pause. If nothing was
            // playing at pause time, nothing is resumed.
            if (m_tweenerWhenGamePaused != m_shootingBehaviour)
            {
                m_tweenerWhenGamePaused.Play();
            }
            else
            {
                SetNormalBehaviour();
            }
        }

        /// <summary>
        /// Method called on start for initialize the DG.Tweening tweeners
        /// </summary>
        private void InitializeCrosshair()
        {
            //Get components
            m_canvasScaler = GetComponentInParent<CanvasScaler>();
            // This Image is the target of every fade tween, and its RectTransform is the raycast
            // origin.
            m_image = GetComponent<Image>();

            //Change Sprite
            m_image.sprite = m_currentCrosshairAsset.Value;

            //Normal behaviour
            m_normalBehaviour = m_image.DOFade(m_normalFadeAlpha.Value, m_normalBehaviourDuration.Value).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);

            //Shooting behaviour
            m_shootingBehaviour = transform.DOScale(Vector3.one * m_scaleSize, m_scaleDuration.Value).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine).Pause();

            //Fade In
            m_fadeIn = m_image.DOFade(1f, m_fadeDuration.Value).SetEase(Ease.OutSine).Pause().SetAutoKill(false).OnComplete(SetNormalBehaviour);

            //Fade Out
            m_fadeOut = m_image.DOFade(m_fadeOutAlpha.Value, m_fadeDuration.Value).SetEase(Ease.OutSine).Pause().SetAutoKill(false);

            //Hide
            m_hide = m_image.DOFade(0f, m_fadeDuration.Value).SetEase(Ease.OutSine).Pause().SetAutoKill(false);

            //Change Weapon
            m_changeWeapon = m_image.rectTransform.DOPunchScale(Vector3.one, 0.2f).Pause().SetAutoKill(false);
        }

        /// <summary>
        /// Method for initializing the needed Rewired inputs settings
        /// </summary>
        private void InitInput()
        {
            //Link the delegate function to the Move action
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);
            // AxisActive fires every frame the axis is non-zero, so the move handlers run
            // continuously while input is held.
            m_playerInput.AddInputEventDelegate(OnHorizontalMove, UpdateLoopType.Update, InputActionEventType.AxisActive, "CrosshairHorizontalMovement");
            m_playerInput.AddInputEventDelegate(OnVerticalMove, UpdateLoopType.Update, InputActionEventType.AxisActive, "CrosshairVerticalMovement");

            //Link the delegate function to the Shooting action
            m_playerInput.AddInputEventDelegate(OnShootAnimate, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Shoot");
            // ButtonPressed fires every frame the button is held and ButtonUnpressed every frame
            // it is not. The IsPlaying guards in the handlers keep tweens from restarting each
            // frame.
            m_playerInput.AddInputEventDelegate(OnIdleAnimate, UpdateLoopType.Update, InputActionEventType.ButtonUnpressed, "Shoot");

            //Link the delegate function to the recalibrate action
            m_playerInput.AddInputEventDelegate(OnRecalibration, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Recalibrate");

            //Simplified controls
            m_playerInput.AddInputEventDelegate(OnHorizontalMoveSimplified, UpdateLoopType.Update, InputActionEventType.AxisActive, "AlternativeCrosshairHorizontalMovement");
            // Both control schemes are always registered. m_simplifiedControlActive decides which
            // pair of handlers acts.
            m_playerInput.AddInputEventDelegate(OnVerticalMoveSimplified, UpdateLoopType.Update, InputActionEventType.AxisActive, "AlternativeCrosshairVerticalMovement");
        }

        /// <summary>
        /// Method to set the crosshair in its initial position
        /// </summary>
        private void OnRecalibration(InputActionEventData data)
        {
            if(!m_isPaused.Value)
            {
                // The local position is zero here, while OnEnable zeroes the anchored position.
                // Both centre the reticle only if the anchors sit at the canvas centre.
                transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Delegate method from Rewired
        /// </summary>
        private void OnHorizontalMove(InputActionEventData data)
        {
            if (!m_isPaused.Value && !m_simplifiedControlActive.Value)
            {
                if (data.IsCurrentInputSource(ControllerType.Mouse))
                {
                    // The mouse maps absolutely: pixel offset from the screen centre divided by
                    // the canvas scale. With a ratio of 2, a mouse at (1000, 600) on a 1920x1080
                    // screen gives (20, 30). Both axes are set, so either axis event fully
                    // positions the reticle.
                    transform.localPosition = new Vector3((ReInput.controllers.Mouse.screenPosition.x - Screen.width / 2) / GetRatio(), (ReInput.controllers.Mouse.screenPosition.y - Screen.height / 2) / GetRatio(), 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Joystick))
                {
                    Debug.Log("Está moviendo la mirilla h. con el Joystick");
                    // Joystick input moves relatively, in canvas units per second. With the base
                    // of 300, a speed of 2 and a full axis, that is 300 + 150*2 = 600.
                    float hMov = Time.deltaTime * (m_baseSpeed + CrosshairSpeedAugment * m_crosshairSpeed.Value) * data.GetAxis();
                    transform.localPosition += new Vector3(hMov, 0, 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Custom))
                {
                    Debug.Log("Esta entrando en ControllerType.Custom para HorizontalMove");
                    // A Custom source is read as a normalised 0..1 touch coordinate. The pixel
                    // position is recentred, offset, then scaled like the mouse.
                    transform.localPosition = new Vector3(((data.GetAxis() * Screen.width - Screen.width / 2) + m_touchOffset.x) / GetRatio(), transform.localPosition.y, 0f);
                }

                // The clamp runs after every input branch, so no source can leave the margins.
                RestrictHorizontalMovement();
            }
        }

        /// <summary>
        /// Delegate method from Rewired
        /// </summary>
        private void OnVerticalMove(InputActionEventData data)
        {
            if (!m_isPaused.Value && !m_simplifiedControlActive.Value)
            {
                if (data.IsCurrentInputSource(ControllerType.Mouse))
                {
                    transform.localPosition = new Vector3((ReInput.controllers.Mouse.screenPosition.x - Screen.width / 2) / GetRatio(), (ReInput.controllers.Mouse.screenPosition.y - Screen.height / 2) / GetRatio(), 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Joystick))
                {
                    float vMov = Time.deltaTime * (m_baseSpeed + CrosshairSpeedAugment * m_crosshairSpeed.Value) * data.GetAxis();
                    transform.localPosition += new Vector3(0, vMov, 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Custom))
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, ((data.GetAxis() * Screen.height - Screen.height / 2) + m_touchOffset.y) / GetRatio(), 0f);
                }

                RestrictVerticalMovement();
            }
        }


        private void OnHorizontalMoveSimplified(InputActionEventData data)
        {
            if (!m_isPaused.Value && m_simplifiedControlActive.Value)
            {
                if (data.IsCurrentInputSource(ControllerType.Mouse))
                {
                    transform.localPosition = new Vector3((ReInput.controllers.Mouse.screenPosition.x- Screen.width / 2) / GetRatio(), (ReInput.controllers.Mouse.screenPosition.y - Screen.height / 2) / GetRatio(), 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Joystick))
                {
                    // The joystick direction is snapped to eight sectors using both axes, and only
                    // its x part is applied here. This uses a 135 multiplier rather than
                    // CrosshairSpeedAugment.
                    float xMov = Time.deltaTime * (m_baseSpeed + 135f * m_crosshairSpeed.Value) * GetDirectionOfSImplifiedMovement(data.GetAxis(), m_playerInput.GetAxis("AlternativeCrosshairVerticalMovement")).x;
                    transform.localPosition += new Vector3(xMov, 0, 0);
                }
                else if (m_playerInput.controllers.GetLastActiveController().type == ControllerType.Custom)
                {
                    transform.localPosition = new Vector3(((data.GetAxis() * Screen.width - Screen.width / 2) + m_touchOffset.x) / GetRatio(), transform.localPosition.y, 0f);
                }

                RestrictHorizontalMovement();
            }
        }

        private void OnVerticalMoveSimplified(InputActionEventData data)
        {
            if (!m_isPaused.Value && m_simplifiedControlActive.Value)
            {
                if (data.IsCurrentInputSource(ControllerType.Mouse))
                {
                    transform.localPosition = new Vector3((ReInput.controllers.Mouse.screenPosition.x - Screen.width / 2) / GetRatio(), (ReInput.controllers.Mouse.screenPosition.y - Screen.height / 2) / GetRatio(), 0);
                }
                else if (data.IsCurrentInputSource(ControllerType.Joystick))
                {
                    // The y part of the same eight-way snap is applied here. The vertical handler
                    // supplies its own axis as the second argument.
                    float yMov = Time.deltaTime * (m_baseSpeed + 135f * m_crosshairSpeed.Value) * GetDirectionOfSImplifiedMovement(m_playerInput.GetAxis("AlternativeCrosshairHorizontalMovement"), data.GetAxis()).y;
                    transform.localPosition += new Vector3(0, yMov, 0);
                }
                else if (m_playerInput.controllers.GetLastActiveController().type == ControllerType.Custom)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, ((data.GetAxis() * Screen.height - Screen.height / 2) + m_touchOffset.y) / GetRatio(), 0f);
                }

                RestrictVerticalMovement();
            }
        }

        public Vector2 GetDirectionOfSImplifiedMovement(float hMov, float vMov)
        {
            // Subtracting Vector2.zero does not change the vector.
            Vector2 finalVector = new Vector2(hMov, vMov) - Vector2.zero;
            float angle = GetAngle(new Vector2(1f, 0f), finalVector);

            // Angles run 0..360 counterclockwise from +x. An exact sector boundary such as 22.5
            // falls in no range and returns zero. A zero input gives an angle of 0 in Unity, so it
            // reads as pure right.
            if (angle > 337.5f && angle < 361f || angle < 22.5f && angle > -0.5f)
            {
                return new Vector2(1, 0);
            }
            else if (angle > 22.5f && angle < 67.5f)
            {
                // Diagonals use 0.5 per axis, so diagonal speed is about 0.71 of straight speed
                // instead of 1.
                return new Vector2(0.5f, 0.5f);
            }
            else if (angle > 67.5f && angle < 112.5f)
            {
                return new Vector2(0, 1);
            }
            else if (angle > 112.5f && angle < 157.5f)
            {
                return new Vector2(-0.5f, 0.5f);
            }
            else if (angle > 157.5f && angle < 202.5f)
            {
                return new Vector2(-1, 0);
            }
            else if (angle > 202.5f && angle < 247.5f)
            {
                return new Vector2(-0.5f, -0.5f);
            }
            else if (angle > 247.5f && angle < 292.5f)
            {
                return new Vector2(0, -1);
            }
            else if (angle > 292.5f && angle < 337.5f)
            {
                return new Vector2(0.5f, -0.5f);
            }

            return Vector2.zero;
        }

        public float GetAngle(Vector2 from, Vector2 to)
        {
            float angle = Vector2.Angle(from, to);

            if (to.y < 0)
            {
                // Vector2.Angle is unsigned (0..180). Reflecting below the x axis yields the full
                // circle, so (0, -1) gives 270.
                angle = 360 - angle;
            }

            return angle;
        }

        /// <summary>
        /// Method to set the crosshair with gyro
        /// </summary>
        private void SetCrosshairWithGyro()
        {
        }

        /// <summary>
        /// Method to restrict/clamp the horizontal movement of the crosshair
        /// </summary>
        private void RestrictHorizontalMovement()
        {
            // The margin is divided by the ratio twice, once inside and once with the half-screen.
            // With a 1920 width, a ratio of 2 and a margin of 20: (960 - 10) / 2 = 475.
            // Screen.width / 2 is integer division.
            if (transform.localPosition.x > (((Screen.width / 2) - (m_movementMargin.x / GetRatio())) / GetRatio()))
            {
                transform.localPosition = new Vector3((((Screen.width / 2) - (m_movementMargin.x / GetRatio())) / GetRatio()), transform.localPosition.y, transform.localPosition.z);
            }
            if (transform.localPosition.x < ((-(Screen.width / 2) + (m_movementMargin.x / GetRatio())) / GetRatio()))
            {
                transform.localPosition = new Vector3(((-(Screen.width / 2) + (m_movementMargin.x / GetRatio())) / GetRatio()), transform.localPosition.y, transform.localPosition.z);
            }
        }

        /// <summary>
        /// Method to restrict/clamp the vertical movement of the crosshair
        /// </summary>
        private void RestrictVerticalMovement()
        {
            if (transform.localPosition.y > (((Screen.height / 2) - (m_movementMargin.y / GetRatio())) / GetRatio()))
            {
                transform.localPosition = new Vector3(transform.localPosition.x, (((Screen.height / 2) - (m_movementMargin.y / GetRatio())) / GetRatio()), transform.localPosition.z);
            }
            if (transform.localPosition.y < ((-(Screen.height / 2) + (m_movementMargin.y / GetRatio())) / GetRatio()))
            {
                transform.localPosition = new Vector3(transform.localPosition.x, (-(Screen.height / 2) + (m_movementMargin.y / GetRatio())) / GetRatio(), transform.localPosition.z);
            }
        }

        /// <summary>
        /// Method to achieve a better matching width or height of the canvas scaler. Don't affect the original values
        /// </summary>
        /// <returns>Ratio between the resolution vector and the reference vector</returns>
        private float GetRatio()
        {
            Vector2 referenceResolution = m_canvasScaler.referenceResolution;
            Vector2 currentResolution = new Vector2(Screen.width, Screen.height);

            float logWidth = currentResolution.x / referenceResolution.x;
            float logHeight = currentResolution.y / referenceResolution.y;

            // This is linear interpolation between the width and height ratios by
            // matchWidthOrHeight. CanvasScaler itself blends logarithmically, so this only
            // approximates its scale when the two ratios differ.
            return Mathf.Lerp(logWidth, logHeight, m_canvasScaler.matchWidthOrHeight);
        }

        /// <summary>
        /// Set the crosshair to the idle/normal behaviour
        /// </summary>
        private void OnIdleAnimate(InputActionEventData data)
        {
            if (!m_isPaused.Value)
            {
                SetNormalBehaviour();
            }
        }

        /// <summary>
        /// Method to set the crosshair behaviour as normal
        /// </summary>
        private void SetNormalBehaviour()
        {
            // The guard matters because this runs every frame the shoot button is unpressed.
            // Restarting each frame would freeze the pulse at its start.
            if (!m_normalBehaviour.IsPlaying())
            {
                m_shootingBehaviour.Rewind();
                transform.localScale = Vector3.one;
                m_normalBehaviour.Restart();
            }
        }

        /// <summary>
        /// Method to start the shooting animation
        /// </summary>
        private void OnShootAnimate(InputActionEventData data)
        {
            if (m_playerShootPermission.Value && !m_isPaused.Value)
            {
                // This is held-button guarded too. Restart happens only on the first frame the
                // pulse is not already playing.
                if (!m_shootingBehaviour.IsPlaying())
                {
                    m_normalBehaviour.Rewind();
                    m_shootingBehaviour.Restart();
                }
            }
        }
        #endregion
    }
}
