/*
 * Activating this menu sets GUIGlobals.individual to true.
 */
using UnityEngine;
public class MenuIndividual : Menu {
    public override void Activate() {
        base.Activate();
        GUIGlobals.individual = true;
    }
}
