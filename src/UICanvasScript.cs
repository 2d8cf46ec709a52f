/*
 * Canvas singleton that binds its Canvas to the camera on the object named "UI Camera" when it
 * wakes, and fades itself in through its CanvasGroupFader.
 */
using UnityEngine;

public class UICanvasScript : MonoBehaviour {

    private static UICanvasScript instance;
    private Canvas canvas;
    private CanvasGroupFader canvasGroupFader;

    public static UICanvasScript Get()
    {
        if (instance == null) instance = (UICanvasScript) FindObjectOfType(typeof(UICanvasScript));
        return instance;
    }

    void Awake()
    {
    	canvas = GetComponent<Canvas>();
    	canvasGroupFader = GetComponent<CanvasGroupFader>();
    	// The lookup is by object name, so the scene needs an object called "UI Camera" carrying a
    	// Camera.
    	canvas.worldCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
    }

    public void FadeInAndEnable(float time)
    {
    	canvasGroupFader.FadeIn(time);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
