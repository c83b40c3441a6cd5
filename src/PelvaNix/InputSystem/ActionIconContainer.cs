/*
 * An asset holding one controller icon sprite per platform and controller type, and
 * DynamicActionIcon reads some of these sprites to choose what an Image shows. The bool and string
 * fields only carry Odin title and caption attributes that lay out the inspector, and none of the
 * code here reads their values. Titles split the asset into Nintendo Switch, PC, PlayStation 4 and
 * Xbox One sections.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace PelvaNix.InputSystem {

    [CreateAssetMenu(menuName = "Input/IconToAction")]
    public class ActionIconContainer : ScriptableObject {

        [Title("Nintendo Switch"), HideLabel]
        public bool plat;

        /// <summary>
        /// Sprites that share a HorizontalGroup name appear side by side, each previewed at 60
        /// pixels.
        /// </summary>
        [HorizontalGroup("Split"), HideLabel, PreviewField(60)]
        public Sprite m_joyDualSwitch;

        [HorizontalGroup("Split"), HideLabel, PreviewField(60)]
        public Sprite m_rightJoyConSwitch;

        [HorizontalGroup("Split"), HideLabel, PreviewField(60)]
        public Sprite m_leftJoyConSwitch;

        [Title("PC"), HideLabel]
        public bool plat2;

        [HorizontalGroup("Segundo"), HideLabel, PreviewField(60)]
        public Sprite m_keyBoard;

        [HorizontalGroup("Segundo"), HideLabel, PreviewField(60)]
        public Sprite m_xboxController;

        [Title("PlayStation 4"), HideLabel]
        public bool plat3;

        [HideLabel, PreviewField(60)]
        public Sprite m_ps4Controller;

        [Title("XBOX One"), HideLabel]
        public bool plat4;

        [HideLabel, PreviewField(60)]
        public Sprite m_xboxOneController;

        /// <summary>
        /// Read-only captions that follow the order of the three Split sprites (dual, right, left).
        /// </summary>
        [HorizontalGroup("TitlesSPlit"), DisplayAsString, HideLabel]
        public string SomeText = "JoyDual";

        [HorizontalGroup("TitlesSPlit"), DisplayAsString, HideLabel]
        public string SomeText2 = "RightJoy";

        [HorizontalGroup("TitlesSPlit"), DisplayAsString, HideLabel]
        public string SomeText3 = "LeftJoy";

        [HorizontalGroup("TitlesSSegundo"), DisplayAsString, HideLabel]
        public string SomeText4 = "KeyBoard";

        [HorizontalGroup("TitlesSSegundo"), DisplayAsString, HideLabel]
        public string SomeText5 = "XBOX Controller";

        [DisplayAsString, HideLabel]
        public string SomeText6 = "DualShock 4";

        [DisplayAsString, HideLabel]
        public string SomeText7 = "XBOX One Controller";

    }

}
