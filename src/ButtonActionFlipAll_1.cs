/*
 * On a press, lifts the enclosing SpacesCubeScript and sets every SpacesCubeScript under
 * mainParent spinning endlessly, then zooms the main camera; Lift also runs on release and needs a
 * SpacesCubeScript on this object or an ancestor.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonActionFlipAll_1 : MonoBehaviour, IButtonActionReceiver{

	public Transform mainParent;

	public void OnButtonPressed(ButtonAction buttonAction){
		SpacesCubeScript parentManager = GetComponentInParent<SpacesCubeScript>();
		parentManager.Lift ();
		if(buttonAction.isPressed == true){
			SpacesCubeScript[] childCubes = mainParent.GetComponentsInChildren<SpacesCubeScript>();
			for(int i = 0; i < childCubes.Length; i ++){
				Vector3 rotationStep = Vector3.zero;
				if(i %2 == 0){
					rotationStep = new Vector3(90,0,0);
					}else{
					rotationStep = new Vector3(0,0,90);
				}
				// Even indexes turn 90 degrees about local X and odd ones about local Z, at a
				// random 0.2 to 0.6 s per step; SetLoops(-1) repeats without end.
				childCubes[i].transform.DORotate(rotationStep, Random.Range(0.2f,0.6f), RotateMode.LocalAxisAdd).SetLoops(-1);
			}
			Camera.main.DOOrthoSize(5,5);
		}
	}
}
