/*
 * Groups a cube's child side scripts and spreads a selection across linked cubes.
 * CheckForNeighbourRubikCubes tints the cube and adds it to TouchController's selectedRubikCubes.
 * For each unlocked side in the clicked plane, it then follows that side's link to the next cube.
 * ResetRubikCube relinks every side, unlocks them and restores the base colour; without it, a new
 * check skips sides that are already locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RubikSideManager : MonoBehaviour {

    private RubikSideScript[] rubikSides;

    private MeshRendererColorScript colorScript;

    // Use this for initialization
    void Start () {
        colorScript = GetComponent<MeshRendererColorScript>();
        rubikSides = GetComponentsInChildren<RubikSideScript>();
    }

    // Update is called once per frame
    void Update () {
		
	}

    private void OnMouseUp()
    {
    }

    public void ResetRubikCube()
    {
        for(int i = 0; i < rubikSides.Length; i++)
        {
            rubikSides[i].RecalculateOrientation();
        }

        for(int i = 0; i < rubikSides.Length; i++)
        {
            // Clearing the locks lets the next check visit every side again.
            rubikSides[i].SetIsCheckLock(false);
        }

        colorScript.SetColor(colorScript.color);
    }

    private IEnumerator CheckForNeighbourRubikCubesCO(float delay, EBlockSides clickedSideDirection)
    {
        // Walks the same way as CheckForNeighbourRubikCubes after delay seconds but discards the
        // result.
        yield return new WaitForSeconds(delay);
        TouchController.Get().selectedRubikCubes.Add(this);
        colorScript.SetColor(colorScript.colorChecked);

        for(int i = 0; i < rubikSides.Length; i++)
        {
            if(!rubikSides[i].IsCheckLock())
            {
                rubikSides[i].SetIsCheckLock(true);
                
                if(SideHelper.IsSamePlane(clickedSideDirection, rubikSides[i].GetSideDirection()))
                {
                    rubikSides[i].PropagateNeighbourCheck(clickedSideDirection);
                }
            }
        }
    }

    public bool CheckForNeighbourRubikCubes(EBlockSides clickedSideDirection)
    {
        bool foundUnLockedRubikCube = false;

        colorScript.SetColor(colorScript.colorChecked);
        TouchController.Get().selectedRubikCubes.Add(this);

        for(int i = 0; i < rubikSides.Length; i++)
        {
            // A side is locked on its first visit and stays locked until reset, so the walk ends
            // once every side is taken; a cube reached again through another side is added again
            // but spreads no further.
            if(!rubikSides[i].IsCheckLock())
            {
                rubikSides[i].SetIsCheckLock(true);

                // Sides outside the clicked plane are locked but not followed.
                if(SideHelper.IsSamePlane(clickedSideDirection, rubikSides[i].GetSideDirection()))
                {
                    // True only if some deeper call reported true; a side with no link reports
                    // false.
                    bool neighbourFound = rubikSides[i].PropagateNeighbourCheck(clickedSideDirection);
                    if(neighbourFound)
                    {
                        foundUnLockedRubikCube = neighbourFound;
                    }
                }
            }
        }

        return foundUnLockedRubikCube;
    }
}
