using UnityEngine;
using Vectrosity;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Laser lines stay attached: each frame their start follows this shaft and their end follows the
/// linked object.
/// </summary>
public class DiamondLaserShaft : MovableObject {

    private List<VectorLine> myLines;
    private List<GameObject> entangledGOs;

    // Use this for initialization
    void Start()
    {
        myLines = new List<VectorLine>();
        entangledGOs = new List<GameObject>();
    }

    protected override void OnMouseUp()
    {
        Debug.Log("DiamondLaserShaft OnMouseUp");
        // The first click selects this shaft; a click while another shaft is active links that
        // shaft to this one and completes its move. Clicking the active shaft again deselects it.
        if (DiamondLaserShaftsController.Get().GetActiveLaserShaft() == null) {
            DiamondLaserShaftsController.Get().SetActiveLaserShaft(this);
            base.OnMouseUp();
        }
        else {
            if (DiamondLaserShaftsController.Get().GetActiveLaserShaft() != this) {
                DiamondLaserShaftsController.Get().GetActiveLaserShaft().CreateLine(gameObject);
            }
            DiamondLaserShaftsController.Get().GetActiveLaserShaft().OnMoveComplete();
        }
    }

    /// <summary>
    /// myLines and entangledGOs share indices: line i ends at object i.
    /// </summary>
    public void CreateLine(GameObject target) {
        entangledGOs.Add(target);
        //draw vector line
        var lineEndPoints = new List<Vector3>();
        lineEndPoints.Add(transform.position);
        lineEndPoints.Add(target.transform.position);
        // 5.0 is the line width.
        var myLine = new VectorLine("line1", lineEndPoints, 5.0f);

        myLine.SetColor(ColorHelper.hexToColor("c63fc3"));

        myLine.Draw3D();

        myLines.Add(myLine);
    }


    // Update is called once per frame
    void Update()
    {
        if (myLines != null) {
            for (int i = 0; i < myLines.Count; i++) {
                myLines[i].points3[0] = transform.position;
                // If the linked object is destroyed, the line keeps its last end point.
                if (entangledGOs[i] != null) {
                    myLines[i].points3[1] = entangledGOs[i].transform.position;
                }
                myLines[i].Draw3D();
            }
        }
        
    }
}
