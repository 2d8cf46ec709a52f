/*
 * Draws a red, two-pixel-wide 3D guide line from the child sprite's position to this object's
 * origin, and redraws it every frame so it follows the object's transform.
 */
using System.Collections.Generic;

using UnityEngine;

using Vectrosity;


public class ActionReveicerSpriteGuideLine : MonoBehaviour
{
    private VectorLine  myLine;
    private SpriteRenderer spriteRenderer;

    public ActionReveicerSpriteGuideLine()
    {

    }

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        // Through drawTransform, these points are relative to this transform, so the line moves
        // with the object.
        List<Vector3>   points = new List<Vector3>
        {
            spriteRenderer.transform.localPosition,
            Vector3.zero            
        };

        myLine = new VectorLine("line1", points, 2);
        myLine.SetColor(Color.red);
        myLine.drawTransform = transform;
        myLine.Draw3D();
        
    }


    private void Update()
    {
        if (myLine != null)
            myLine.Draw3D();
	}

    private void OnDestroy()
    {
        VectorLine.Destroy(ref myLine);
    }
}
