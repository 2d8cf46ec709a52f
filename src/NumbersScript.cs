/*
 * Shows a level number on two child digit images, an upper and a lower one, by turning each
 * decimal digit into one of the assigned sprites and passing it to that child's numberScript.
 * Awake caches both digit scripts and the child Images, so the other methods rely on it having
 * run. The start variant also fades in the image named Divider, and FadeOut hides all cached
 * Images at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NumbersScript : MonoBehaviour
{
	public Sprite one, two, three, four, five, six, seven, eight, nine, ten;
	
	private UpperNumberScript upperNumberScript;
	
	private LowerNumberScript lowerNumberScript;
	
	private Image[] images;
	
	private static NumbersScript instance;
	
	/// <summary>
	/// Searches the scene only while the cached instance is null, so every later call returns the
	/// first one found.
	/// </summary>
	public static NumbersScript Get()
	{
		if (instance == null)
		{
			instance = (NumbersScript) FindObjectOfType(typeof( NumbersScript));
		}

		return instance;
	}
	
	void Awake()
	{		
		upperNumberScript = GetComponentInChildren<UpperNumberScript>();
		lowerNumberScript = GetComponentInChildren<LowerNumberScript>();
		
		images = GetComponentsInChildren<Image>();
	}
	
	public void ChangeLevelNumberTo(int levelNumber)
	{
		if (levelNumber == 0)
			return;
		// Converting to char and back gives the same int, so this yields its decimal digits, e.g.
		// 12 gives '1' and '2'; Convert.ToChar throws for values below 0 or above 65535.
		char[] charNumberArray = ((int) Convert.ToChar(levelNumber)).ToString().ToCharArray();
		// A single digit goes to the lower image and the upper one gets null, e.g. 7 shows sprite
		// seven below; three or more digits match no branch and change nothing.
		if (charNumberArray.Length == 1)
		{
			lowerNumberScript.numberScript.ChangeNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[0].ToString())));
			upperNumberScript.numberScript.ChangeNumberSpriteTo(null);
		}
		else if (charNumberArray.Length == 2)
		{
			if (charNumberArray[1] != (char) 0)
			{
				// The first character is the tens digit on the upper image: for 12 the upper gets
				// one and the lower gets two.
				upperNumberScript.numberScript.
					ChangeNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[0].ToString())));
				lowerNumberScript.numberScript.
					ChangeNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[1].ToString())));
			}
			else
			{
				upperNumberScript.numberScript.ChangeNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[1].ToString())));
				lowerNumberScript.numberScript.ChangeNumberSpriteTo(null);
			}
		}
	}
	
	public void ChangeStartLevelNumberTo(int levelNumber)
	{
		if(levelNumber == 0)
			return;
		
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i].transform.name.Equals("Divider"))
			{
				// Only the first Image named Divider is tweened to full alpha over 0.2 seconds;
				// the loop stops there.
				images[i].DOFade(1f,0.2f);
				break;
			}		
		}
		
		char[] charNumberArray = ((int) Convert.ToChar(levelNumber)).ToString().ToCharArray();
		if (charNumberArray.Length == 1)
		{
			lowerNumberScript.numberScript.ChangeStartNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[0].ToString())));
			upperNumberScript.numberScript.ChangeStartNumberSpriteTo(null);
		}
		else if (charNumberArray.Length == 2)
		{
			if (charNumberArray[1] != (char) 0)
			{
				upperNumberScript.numberScript.
					ChangeStartNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[0].ToString())));
				lowerNumberScript.numberScript.
					ChangeStartNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[1].ToString())));
			}
			else
			{
				upperNumberScript.numberScript.
					ChangeStartNumberSpriteTo(GetSpriteFromInt(int.Parse(charNumberArray[1].ToString())));
				lowerNumberScript.numberScript.ChangeStartNumberSpriteTo(null);
			}
		}
	}
	
	public void FadeOut()
	{
		for (int i = 0; i < images.Length; i++)
		{
			// A zero duration sets alpha to 0 immediately.
			images[i].DOFade(0f,0f);
		}
	}
	
	public void FadeIn()
	{
		for (int i = 0; i < images.Length; i++)
		{
		}
	}
	
	private Sprite GetSpriteFromInt(int digit)
	{
		Sprite sprite = null;
		// Digits 1 to 9 map to their sprite fields; 0 and any unmatched value return null, so the
		// 0 in 10 gets no sprite.
		switch (digit)
		{
			case 1:
				sprite = one;
				break;
			case 2:
				sprite = two;
				break;
			case 3: 
				sprite = three;
				break;
			case 4:
				sprite = four;
				break;
			case 5:
				sprite = five;
				break;
			case 6:
				sprite = six;
				break;
			case 7:
				sprite = seven;
				break;
			case 8:
				sprite = eight;
				break;
			case 9:
				sprite = nine;
				break;
			case 10:
				sprite = ten;
				break;
		}

		return sprite;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
