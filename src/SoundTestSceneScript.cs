using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundTestSceneScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (FindObjectOfType<DarkTonic.MasterAudio.MasterAudio>() == null)
		{
			PlayerPrefs.SetInt("last_level", SceneManager.GetActiveScene().buildIndex);
			SceneManager.LoadScene(0);
		}
			
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
