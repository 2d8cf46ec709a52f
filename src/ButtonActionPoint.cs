using UnityEngine;

public class ButtonActionPoint : MonoBehaviour {

    public int index;
    public bool isCurrent;
    public Vector3 initPosition;

    // Use this for initialization
    void Awake ()
    {
    }

    void Start()
    {
        // Recorded in Start, so it holds the position after every Awake has run.
        this.initPosition = transform.position;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
