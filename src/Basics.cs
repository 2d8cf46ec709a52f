using DG.Tweening;
using UnityEngine;

/*
DOTween Examples
Basic example showing usage of DOTween's main functions
*/

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        // Init DOTween (optional, but faster execution and extra customization options)
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        // Shortcuts: create tweens with default settings
        // First
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
            .SetRelative().SetLoops(-1, LoopType.Yoyo);
        // Second
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
