/*
 * Groups two enums: the kinds of vibration effect, and which player or players receive one.
 */
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    public class Enumerators
    {
        /// <summary>
        /// Members are numbered from 0 in declared order, so inserting or reordering a member
        /// changes the value of every later one.
        /// </summary>
        public enum VibrationType
        {
            BotonEspecial,
            BotonNormal,
            CambiarArma,
            CambiarOpcionMenu,
            DestruccionEdificio1,
            DestruccionEdificio2,
            ErrorMunicion,
            GranadaExplotar,
            GranadaLanzamiento,
            LanzallamasLoop,
            MachineGunLoop,
            Muerte,
            ArrancarColumna,
            BombardeoFaisan,
            MuerteEnemigo
        }

        public enum PlayerVibration
        {
            Player1,
            Player2,
            BothPlayers
        }
    }

}
