/*
 * Menu option that runs the base selection, logs a message and then asks Unity to close the
 * application.
 */
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class ExitGameOption : SimpleOption
    {
        protected override void DoSelect(int playerId = 0)
        {
            base.DoSelect(playerId);
            Debug.Log("Sale del juego");
            Application.Quit();
        }
    }
}
