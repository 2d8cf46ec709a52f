/*
 * Shows an animated tutorial finger on a UI canvas. After a short delay it fades in the finger
 * graphics and tweens this RectTransform toward the anchored position of a TutorialMoveTarget
 * found under the parent. Start records the starting anchored position, so RestartAnimation can
 * tween back there and replay the sequence with no delay. StopAndHide sets a flag that the delayed
 * coroutine reads after its wait, kills tweens on the transform and fades out all three finger
 * parts. The static Get caches the first instance found in the scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TutorialScript : MonoBehaviour {

	private static TutorialScript instance;

	private FingerScript fingerScript;
	private FingerTouchScript fingerTouchScript;
    private FingerTouchAndHoldScript fingerTouchAndHoldScript;
	private TutorialMoveTarget tutorialMoveTarget;
	private Vector3 originalPosition;
    private bool isStopped;
    private Coroutine startAnimationCoroutine;

    public static TutorialScript Get()
    {
        // The scene is searched only while no instance is cached; later calls reuse the reference.
        if (instance == null) instance = (TutorialScript) FindObjectOfType(typeof(TutorialScript));
        return instance;
    }

	void Awake () {
		// The target is searched from the parent down, so it can sit beside this object rather
		// than under it.
		tutorialMoveTarget = transform.parent.GetComponentInChildren<TutorialMoveTarget>();
		fingerScript = GetComponentInChildren<FingerScript>();
		fingerTouchScript = GetComponentInChildren<FingerTouchScript>();
        fingerTouchAndHoldScript = GetComponentInChildren<FingerTouchAndHoldScript>();
	}

    public void StartAnimation()
    {
        // The handle is kept so StopAndHide can cancel a start that is still waiting.
        startAnimationCoroutine = StartCoroutine(StartAnimationCO(0.2f));
    }

	private IEnumerator StartAnimationCO(float time)
	{
		yield return new WaitForSeconds(time);
        // The flag is read after the wait, so a StopAndHide during the delay cancels the fade-in
        // and the move.
        if (!isStopped)
        {
            fingerScript.FadeIn(0.3f);
            fingerTouchAndHoldScript.FadeIn(0.1f, 0.1f);
            // The 0.6 s delay lets the move begin after the 0.3 s and 0.1 s fades have finished.
            transform.GetComponent<RectTransform>().DOLocalMove(tutorialMoveTarget.GetComponent<RectTransform>().anchoredPosition3D, 0.3f).SetDelay(0.6f);
        }
	}

    void StartAnimationNoDelay()
    {
        StartCoroutine(StartAnimationCO(0.0f));
    }

	public void RestartAnimation()
	{
        // Restarting is two steps: a 0.2 s tween back to the position from Start, then a start
        // with zero delay.
        transform.GetComponent<RectTransform>().DOLocalMove(originalPosition, 0.2f).OnComplete(StartAnimationNoDelay);
	}

	private IEnumerator MoveToTargetPosition(float time)
	{
		yield return new WaitForSeconds(time);

	}

    public void StopAndHide()
    {
        isStopped = true;
        StopCoroutine(startAnimationCoroutine);
        // Killing the transform's tweens stops any move still running, so the finger does not
        // slide while fading out.
        transform.DOKill();
        fingerScript.FadeOut(0.1f);
        fingerTouchScript.FadeOut(0.1f, 0);
        fingerTouchAndHoldScript.FadeOut(0.1f);
    }

	// Use this for initialization
	void Start () {
		// Read in Start, before any animation has moved the transform, so it is the resting
		// position.
		originalPosition = GetComponent<RectTransform>().anchoredPosition3D;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
