/*
 * Declares an empty class in the input-system namespace.
 */
using UnityEngine;
using Rewired;

namespace PelvaNix.InputSystem {

    public class NintendoSwitchHelper {}

}
