using UnityEngine;

/// <summary>
/// Marks the inner part of a force-field action button, which ForceFieldActionButtonScript pushes
/// up and down when the button is pressed.
/// </summary>
public class InnerButton : MonoBehaviour {
}
