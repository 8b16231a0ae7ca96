/*
 * Activating this menu sets GUIGlobals.individual to false.
 */
using UnityEngine;
public class MenuTeam : Menu {
    public override void Activate() {
        base.Activate();
        GUIGlobals.individual = false;
    }
}
