using DG.Tweening;
using UnityEngine;

/*
DOTween Examples
Example showing usage of a Sequence
*/

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        // Add a movement tween at the beginning
        mySequence.Append(target.DOMoveY(2, 1));
        // Add a concurrent tween
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        // Add another movement tween to be played after all concurrent tweens
        mySequence.Append(target.DOScaleY(0.2f, 1));
        // Insert a relative X movement at the start, lasting the whole sequence
        mySequence.Insert(0, 
            target.DOMoveX(4, mySequence.Duration()).SetRelative());
        // Loop 4 times back and forth
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
