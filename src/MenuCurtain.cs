/*
 * Starts deactivated, and with instantDeactivateAtStart it skips the fade by marking it finished
 * and making every child transparent.
 */
using UnityEngine;
public class MenuCurtain : Menu {
    public bool instantDeactivateAtStart;
    protected override void Start() {
        base.Start();
        Deactivate();
        if(instantDeactivateAtStart) {
            deactivatingPhase = 1f;
            SetChildrenAlpha(0f);
        }
    }
}
