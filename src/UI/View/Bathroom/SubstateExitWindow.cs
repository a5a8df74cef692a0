/*
 * A window type with no members of its own; all its behavior comes from StandartWindow.
 */
using MyBear.UI.View;
using UnityEngine;

namespace UI.View.Bathroom
{
    public class SubstateExitWindow : StandartWindow
    {
    }
}
