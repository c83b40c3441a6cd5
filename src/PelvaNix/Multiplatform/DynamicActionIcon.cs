/*
 * Keeps a UI Image showing the controller icon for the current platform, and on PC or in the
 * editor the icon follows the type of the last active controller. The sprite is chosen once in
 * Awake and again each time Rewired reports a change of the last active controller. That happens
 * through a delegate added on enable and removed on destroy.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using PelvaNix.InputSystem;

namespace PelvaNix.Multiplatform {
    public class DynamicActionIcon : MonoBehaviour {

        public bool m_disableIfKeyboard;
        public ActionIconContainer m_icons;
        public int m_playerNumber;   // personalized depending on the corresponding player


        //internal references (this script should not needed to be changed)
        private Image m_image;
        private Player m_player;



        private void Awake() {
            m_image = GetComponent<Image>();
            m_player = ReInput.players.GetPlayer(m_playerNumber);
            UpdateIcon();
        }


        /// <summary>
        /// Removing before adding keeps the delegate from being registered twice when the object is
        /// enabled again.
        /// </summary>
        void OnEnable() {
            // Subscribe to controller change events
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(UpdateIconWithControllerChanges);
            ReInput.controllers.AddLastActiveControllerChangedDelegate(UpdateIconWithControllerChanges);
        }

        /// <summary>
        /// With m_disableIfKeyboard set, the delegate stays subscribed while the object is
        /// inactive. A later switch to a joystick can then reach SetPCIcon and activate the object
        /// again.
        /// </summary>
        void OnDisable() {

            // Unsubscribe from controller change events
            if (!m_disableIfKeyboard) {
                ReInput.controllers.RemoveLastActiveControllerChangedDelegate(UpdateIconWithControllerChanges);
            }
        }
        void OnDestroy() {

            // Unsubscribe from controller change events
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(UpdateIconWithControllerChanges);

        }

        private void UpdateIconWithControllerChanges(Controller controller) {

            UpdateIcon();

        }

        /// <summary>
        /// Android and iOS have no case here, so on those platforms the sprite stays as it was.
        /// </summary>
        void UpdateIcon() {

            //Platform detection
            switch (PlatformManager.Instance.CURRENT_PLATFORM) {
                case Platform.NintendoSwitch:
                    Debug.LogWarning("NO DEBERIA ESTAR ENTRANDO EN SWITCH");
                    m_image.sprite = GetNintendoSwitchIcon();
                    break;
                case Platform.Editor:
                case Platform.PC:
                    SetPCIcon();
                    break;
                case Platform.PlayStation4:
                    m_image.sprite = m_icons.m_ps4Controller;
                    break;
                case Platform.XBoxOne:
                    m_image.sprite = m_icons.m_xboxOneController;
                    break;
            }
        }

        /// <summary>
        /// Any controller that isn't a joystick, such as a keyboard or mouse, gets the keyboard
        /// sprite. With m_disableIfKeyboard set, that also hides the whole object, and a joystick
        /// shows it again.
        /// </summary>
        private void SetPCIcon() {
            Controller controller = ReInput.controllers.GetLastActiveController();

            if (controller.type == ControllerType.Joystick) {
                m_image.sprite = m_icons.m_xboxController;
                if (m_disableIfKeyboard) {
                    gameObject.SetActive(true);
                }
            }
            else {
                if (m_disableIfKeyboard) {
                    gameObject.SetActive(false);
                }
                m_image.sprite = m_icons.m_keyBoard;
            }
        }

        Sprite GetNintendoSwitchIcon() {
            return m_icons.m_joyDualSwitch;
        }

    }

}
