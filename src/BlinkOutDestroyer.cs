/*
 * Animates a piece out of view and back again. BlinkOut punches the scale, then shrinks it to zero
 * while turning 90 degrees on each axis, and finally hides either the parent or, for a movable
 * block, the parent of the MovableBlockSideContainer found under the grandparent. BlinkBack shows
 * the same objects again and tweens scale and rotation back to the values captured in Awake, so
 * Awake must run before either call. Whether a block is movable is decided once in Awake and
 * stored in isMovable.
 */
using DG.Tweening;
using UnityEngine;

/**
 * Blink and destroys scaled up then scaled down.
 * */
public class BlinkOutDestroyer : MonoBehaviour
{
    private Vector3 originalScale;
    private Quaternion originalRotation;
    private bool isMovable;
    // Use this for initialization
    void Awake()
    {
        // Captured before any tween runs, because BlinkBack restores exactly these values.
        originalScale = transform.localScale;
        originalRotation = transform.rotation;
        try
        {
            // The lookup goes through the grandparent. If the parent or grandparent is missing,
            // the exception is swallowed and isMovable stays false.
            MovableBlockSideContainer movableBlockSideContainer = transform.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
            // A block counts as movable only when the grandparent's hierarchy holds a container
            // and the grandparent has exactly two children.
            if (movableBlockSideContainer != null && transform.parent.parent.childCount == 2)
            {
                isMovable = true;
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void BlinkOut()
    {
        // Punch of 1.3 over 0.1 s with zero vibrato and zero elasticity. The rotate-out starts
        // only after the punch finishes.
        transform.DOPunchScale(Vector3.one * 1.3f, 0.1f, 0, 0f).OnComplete(() =>
        {
            StartRotateOut();
        });
    }

    public void BlinkBack()
    {
        try
        {
            MovableBlockSideContainer movableBlockSideContainer = transform.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
            if (movableBlockSideContainer != null && isMovable)
            {
                movableBlockSideContainer.transform.parent.gameObject.SetActive(true);
            }
        }
        catch (System.Exception)
        {
        }

        transform.parent.gameObject.SetActive(true);
        // Stops any running blink-out tweens first, so a pending OnComplete cannot hide the object
        // after it has been shown again.
        transform.DOKill();
        transform.DOScale(originalScale, 0.1f);
        transform.DORotateQuaternion(originalRotation, 0.09f);
    }

    private void StartRotateOut()
    {
        transform.DOScale(Vector3.zero, 0.1f).OnComplete(() =>
        {
            OnBlinkOutComplete();
        });
        // Adds 90 degrees to each current Euler angle over 0.09 s, so the turn ends just before
        // the 0.1 s shrink completes.
        transform.DORotate(new Vector3(transform.eulerAngles.x + 90, transform.eulerAngles.y + 90, transform.eulerAngles.z + 90), 0.09f);
    }
    private void OnBlinkOutComplete()
    {
        try
        {
            MovableBlockSideContainer movableBlockSideContainer = transform.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
            if (movableBlockSideContainer != null && isMovable)
            {
                movableBlockSideContainer.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
        catch (System.Exception)
        {
            // When the hierarchy lookup throws, this falls back to hiding the direct parent.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
