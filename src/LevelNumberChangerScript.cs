using UnityEngine;

/// <summary>
/// Shows the level's number in the digits of the NumbersScript under it when the level starts.
/// </summary>
public class LevelNumberChangerScript : MonoBehaviour {

	private static LevelNumberChangerScript instance;

	private NumbersScript numbersScript;

	public static LevelNumberChangerScript Get()
	{
		if (instance == null)
		{
			instance = (LevelNumberChangerScript) FindObjectOfType(typeof(LevelNumberChangerScript));
		}
		return instance;
	}

	void Awake()
	{
		numbersScript = GetComponentInChildren<NumbersScript>();
	}

	public void ChangeLevelNumberTo(int levelNumber)
	{
		numbersScript.ChangeStartLevelNumberTo(levelNumber);
	}
}
