/*
 * Highlights a text label under the mouse: full white on enter, white at 75% alpha on exit, with
 * IsMouseOver mirroring that state.
 */
using UnityEngine;

public class TextControlHelper : MonoBehaviour
{
    public TextMesh LabelText;
    public TextMesh ValueText;
    public bool IsMouseOver;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    /// <summary>
    /// Unity sends OnMouseEnter and OnMouseExit only when this GameObject has a Collider.
    /// </summary>
    private void OnMouseEnter()
    {
        LabelText.color = Color.white;
        IsMouseOver = true;
    }

    private void OnMouseExit()
    {
        LabelText.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
        IsMouseOver = false;
    }
}
