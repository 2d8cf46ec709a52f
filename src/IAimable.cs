/*
 * Declares what an aim target exposes: wake-up, selection marking, annihilation state, super-aim
 * node and transform.
 */
using UnityEngine;

public interface IAimable
{
    void WakeUp();
    void MarkSelected(bool state);

    bool IsAnnihilated();
    bool HasSuperAimNode();

    SuperAimNode GetSuperAimNode();

    Transform GetTransform();
}
