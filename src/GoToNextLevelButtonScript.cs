/*
 * Drives a next-level button that starts hidden, disabled and shifted 300 units right of its
 * layout position, then slides back, fades in and pulses once ActivateButton is called. Pressing
 * it dims the level-finish, light-switch and weapon lights over 0.2 seconds, fades in the start
 * screen and hides the button. After 0.3 seconds it asks UIScript for the next level and sets
 * LEVEL_CHANGE_BY_BUTTON in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Tacticsoft;

public class GoToNextLevelButtonScript : MonoBehaviour 
{

	private Button button;
	private Image image;
	
	private  Vector3 originPosition;

	private static GoToNextLevelButtonScript instance;
	
	public static GoToNextLevelButtonScript Get()
	{
		if(instance == null)
		{
			instance = (GoToNextLevelButtonScript)FindObjectOfType(typeof(GoToNextLevelButtonScript));
		}

		return instance;
	}
	

	public void NextLevel()
	{
		LightSwitchScript.Get().DimLevelFinish(0.2f);
		LevelFinishLightsScript.Get().TurnOffLights(0.2f);
		WeaponsManager.Get().FadeWeaponLightsOut(0.2f);
		StartCoroutine(NextLevelCO());
		UILevelStartScreen.Get().FadeIn();

		DeActivateButton(0.2f);


		MasterAudio.PlaySound("click",0.4f,1f);
		MasterAudio.PlaySound("node_aimed",0.3f,0.4f);

	}

	IEnumerator NextLevelCO()
	{
		// Waiting 0.3 seconds lets the 0.2-second fades finish before the level changes.
		yield return new WaitForSeconds(0.3f);
		UIScript.Get().NextLevel();
		PlayerPrefs.SetInt("LEVEL_CHANGE_BY_BUTTON",1);
	}
	
	
	void Awake () 
	{
		button = GetComponent<Button>();
		image = GetComponent<Image>();

		button.interactable = false;
		image.DOFade(0f,0f);
	}

	public void DeActivateButton(float time)
	{
		button.interactable = false;
		image.DOFade(0f,time);
	}
	
	public void ActivateButton(float time,float delay)
	{
		button.interactable = true;
		image.DOFade(1f,time).SetDelay(delay);
		// Moves back to the position saved in Start, and starts the pulse only when the move
		// completes.
		transform.DOLocalMove(originPosition,time).SetDelay(delay).OnComplete(StartPunchYoyo);
	}

	void StartPunchYoyo()
	{
		// SetLoops(-1) repeats the punch without end.
		image.transform.DOPunchScale(Vector3.one * 0.3f, 0.7f,0,0f).SetLoops(-1);
	}
	
	void Start () 
	{
		originPosition = transform.localPosition;
		transform.localPosition = new Vector3(transform.localPosition.x + 300f,transform.localPosition.y,transform.localPosition.z);
	}
	

	void Update () 
	{
	
	}
}
