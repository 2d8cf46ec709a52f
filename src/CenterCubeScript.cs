using UnityEngine;

public class CenterCubeScript : MonoBehaviour {

    /// <summary>
    /// Cached in Awake so SetColliderTrigger can switch it; this object needs a BoxCollider.
    /// </summary>
    private BoxCollider boxCollider;

	// Use this for initialization
	void Awake () {
        boxCollider = GetComponent<BoxCollider>();
	}

    /// <summary>
    /// Sets the collider trigger.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetColliderTrigger(bool state)
    {
        boxCollider.isTrigger = state;
    }
	
	void Start () {
	
	}

    void Update()
    {
    }
}
