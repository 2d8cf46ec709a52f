/*
 * On mouse release, selects this block and makes it the manager's active object, only if it isn't
 * selected and no object is active.
 */
using UnityEngine;

public class MovableBlock : MovableObject {

	protected override void OnMouseUp () {
        Debug.Log("OnMouseUp MovableBlock");
        if (!isSelected && ObjectsMoverManager.Get().GetActiveObject1() == null) {
            ObjectsMoverManager.Get().SetActiveObject(this);
            Select();
            Debug.Log("SELECT");
        }
	}
}
