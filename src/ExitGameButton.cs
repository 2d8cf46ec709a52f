using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExitGameButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void ExitGame()
    {
        // Closes a built player; in the editor this call has no effect.
        Application.Quit();
    }
}
