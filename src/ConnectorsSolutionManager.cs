/*
 * Tracks a pointer drag across connector pieces and judges whether two touched connectors match.
 * SideConnector events feed it: a press or drag-enter fills two pair slots and appends to an
 * ordered trail, re-entering earlier pieces trims the trail, and release calls CheckSolution. A
 * match fades both connectors; anything else clears highlights and restores the trail's pieces.
 * IsSolved asks each cached SideConnectorManager in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConnectorsSolutionManager : MonoBehaviour {
	/// <summary>
	/// Cached instance filled on the first Get; it stays null, and is searched for again on each
	/// call, while no instance exists in the scene.
	/// </summary>
	private static ConnectorsSolutionManager instance = null;
    
    private SideConnector touchedSideConnector1;
    private SideConnector touchedSideConnector2;
    /// <summary>
    /// Ordered trail of connectors touched in the current drag, without duplicates; its order
    /// drives IsPreviousOnList and IsLastOnList.
    /// </summary>
    private List<SideConnector> touchedSideConnectors;

    private SideConnectorManager[] sideConnectorManagers;

    public static ConnectorsSolutionManager Get(){
		if(ConnectorsSolutionManager.instance == null){
			ConnectorsSolutionManager.instance = (ConnectorsSolutionManager)FindObjectOfType(typeof(ConnectorsSolutionManager));
		}
		return instance;
	}

	// Use this for initialization
	void Awake () {
        touchedSideConnectors = new List<SideConnector>();
        RefreshConnectors();
    }

    public void RefreshConnectors() {
        // Captures the managers present now; ones created later are missed until this runs again.
        sideConnectorManagers = GameObject.FindObjectsOfType<SideConnectorManager>();
    }

    public bool IsSolved() {
        // With no managers the loop never runs and the puzzle counts as solved.
        for (int i = 0; i < sideConnectorManagers.Length; i++) {
            if (sideConnectorManagers[i].CheckConnectorsSolved() == false) {
                Debug.Log("Connectors NOT Solved");
                return false;
            }
        }
        Debug.Log("Connectors Solved");
        return true;
    }
	
	void Start () {
		
	}

    void Update () {

	}

	void SetTouchSideConnector1(SideConnector sideConnector){
		touchedSideConnector1 = sideConnector;
	}

	void SetTouchSideConnector2(SideConnector sideConnector){
		touchedSideConnector2 = sideConnector;
	}

    public void AddTouchedSideConnector(SideConnector sideConnector) {
        if (!touchedSideConnectors.Contains(sideConnector) && !sideConnector.IsFieldDestroyed()) {
            touchedSideConnectors.Add(sideConnector);
        }
    }

    void ResetTouchOfTouchedSideConnectors() {
        for(int i = 0; i<touchedSideConnectors.Count; i++) {
            touchedSideConnectors[i].SetIsTouched(false);
        }
    }

    #region Controllers 

    public void AddSideConnector(SideConnector sideConnector){
        // Example: touching A then B fills both slots; touching C now is ignored; touching A again
        // clears both slots and removes A's highlight.
        if(sideConnector == touchedSideConnector1) {
            ResetTouchedConnectors();
        } else {
            if(touchedSideConnector1 != null && touchedSideConnector2 != null) {
                return;
            } else {
                if(touchedSideConnector1 == null) {
                    touchedSideConnector1 = sideConnector;
                } else {
                    touchedSideConnector2 = sideConnector;
                }
            }
        }
	}

	public void CheckSolution(){
        // An incomplete pair on release undoes the whole drag: highlights, touch flags, field
        // state and the trail.
        if(touchedSideConnector1 == null || touchedSideConnector2 == null) {
            ResetTouchedConnectors();
            ResetTouchOfTouchedSideConnectors();
            UnDestroyNotConnectedConnectors();
            touchedSideConnectors.Clear();
            return;
        }

		if(touchedSideConnector1.IsSameType(touchedSideConnector2)){
            touchedSideConnector1.FadeConnector();
			touchedSideConnector2.FadeConnector();
            NullTouchControllers();
		} else {
            ResetTouchedConnectors();
            ResetTouchOfTouchedSideConnectors();
            UnDestroyNotConnectedConnectors();
        }

        // The trail is emptied on both match and mismatch; on a match its pieces keep their touch
        // flags.
        touchedSideConnectors.Clear();
	}

    

    void UnDestroyNotConnectedConnectors() {
        for (int i = 0; i < touchedSideConnectors.Count; i++) {
            touchedSideConnectors[i].UnDestroy();
        }
    }

    public void DestroyLastItemOnList() {
        // Needs at least two entries, so the first touched piece is never dropped. Example: trail
        // A, B, C with B re-entered removes C and restores it.
        if (touchedSideConnectors.Count < 2) {
            return;
        }
        touchedSideConnectors[touchedSideConnectors.Count - 1].UnDestroy();
        touchedSideConnectors[touchedSideConnectors.Count - 1].SetIsTouched(false);
        touchedSideConnectors.RemoveAt(touchedSideConnectors.Count - 1);
    }

    public bool IsPreviousOnList(SideConnector sideConnector) {
        if (touchedSideConnectors.Count<2){
            return false;
        }
        if (touchedSideConnectors[touchedSideConnectors.Count-2].Equals(sideConnector)) {
            return true;
        }
        return false;
    }

    public bool IsLastOnList(SideConnector sideConnector) {
        if (touchedSideConnectors.Count < 1) {
            return false;
        }
        if (touchedSideConnectors[touchedSideConnectors.Count - 1].Equals(sideConnector)) {
            return true;
        }
        return false;
    }

    public void RemoveTouchedItem(SideConnector sideConnector) {
        touchedSideConnectors.Remove(sideConnector);
    }

    public void RemoveSecondTouchedController() {
        // List.Remove leaves the trail unchanged when the slot's piece is not in it.
        touchedSideConnectors.Remove(touchedSideConnector2);
        touchedSideConnector2 = null;
    }

    public bool IsFirstTouchedController(SideConnector sideConnector) {
        if(touchedSideConnector1 == null) {
            return false;
        }
        return sideConnector.Equals(touchedSideConnector1);
    }

    void NullTouchControllers(){
		touchedSideConnector1 = null;
		touchedSideConnector2 = null;
	}

	/// <summary>
	/// Unhighlights before clearing, unlike NullTouchControllers, which only drops the references.
	/// </summary>
	void ResetTouchedConnectors(){
		if(touchedSideConnector1 != null){
            touchedSideConnector1.SetHighlighted(false);
		}
		if(touchedSideConnector2 != null){
            touchedSideConnector2.SetHighlighted(false);
		}
		NullTouchControllers();
	}

    #endregion


}
