/*
 * Shows or hides a level button and sets the number it displays; pressing it asks UIScript to go
 * to a level and plays two click sounds. In the scene with build index 1, the button stays
 * invisible until level_progress reaches 2 and then shows last_level. In any other scene it shows
 * 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Tacticsoft;

public class GoToLevelButton : MonoBehaviour
{
	private NumbersScript numbersScript;
	private Image image;

	private static GoToLevelButton instance;

	
	public static GoToLevelButton Get()
	{
		if(instance == null)
		{
			instance = (GoToLevelButton)FindObjectOfType(typeof(GoToLevelButton));
		}

		return instance;
	}
	
	void Awake () 
	{
		numbersScript = GetComponentInChildren<NumbersScript>();
		image = GetComponent<Image>();
	}

	public void ChangeLevelNumber()
	{
		if(SceneManager.GetActiveScene().buildIndex == 1 &&  PlayerPrefs.GetInt("level_progress") < 2)
		{
			// A zero-length fade sets the alpha at once.
			image.DOFade(0f,0f);
			numbersScript.FadeOut();
			return;
		}



		numbersScript.FadeIn();
		image.DOFade(1f,0f);

		int levelNumber = 1;
		if(SceneManager.GetActiveScene().buildIndex == 1)
		{
			levelNumber = PlayerPrefs.GetInt("last_level");
		}

		numbersScript.ChangeLevelNumberTo(levelNumber);

	}

	public void GoToLevel()
	{
		UIScript.Get().GoToLevel();
		
		MasterAudio.PlaySound("click",0.4f,1f);
		MasterAudio.PlaySound("node_aimed",0.3f,0.4f);
	}
}
