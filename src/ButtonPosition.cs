/*
 * Copies this UI element's anchored 3D position into a public field once, when the component
 * awakens.
 */
using UnityEngine;

public class ButtonPosition : MonoBehaviour
{
    public Vector3 positionSet;
    public float iPadYDelta;
    public bool overrideIpadDelta;

    private void Awake()
    {
        // Overwrites any value of positionSet set in the Inspector, and needs a RectTransform on
        // this GameObject.
        positionSet = GetComponent<RectTransform>().anchoredPosition3D;
        if(overrideIpadDelta)
        {
        }
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
