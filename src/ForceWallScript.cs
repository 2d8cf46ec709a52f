/*
 * Moves or rotates one force wall when its button sends an index, keeps its connecting line in
 * step, and supports snapshots and destruction. A wall with a targetPoint tweens to the action
 * point at the received index. A wall without one turns 90 degrees about one axis if it is a
 * rotator, and otherwise ignores clicks. Both movements set isMoving until the tween ends, and
 * clicks arriving meanwhile are dropped. InitButton must be called by the button first, since it
 * supplies the line and the back reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Exploder.Utils;
using DG.Tweening;
using Vectrosity;
using DarkTonic.MasterAudio;

public class ForceWallScript : MonoBehaviour
{

    /// <summary>
    /// Set by InitButton; FadeOutWithButton and FadeInWithButton report to it.
    /// </summary>
    ForceFieldActionButtonScript connectedButton;

    public Vector3 originalPosition;
    public Transform targetPoint;
    public ButtonActionPoint[] buttonActionPoints;
    bool isButtonClicked;
    /// <summary>
    /// Public so the button can skip clicks and reverts while this wall is tweening.
    /// </summary>
    public bool isMoving;
    MyVectorLine vectorLine;
    private bool isDestroyed;
    private int targetActionIndex;
    private bool[] initIsDestroyed;
    private Vector3[] initPosition;
    private int[] initTargetIndex;
    private int snapshotCounter;
    /// <summary>
    /// Set in Awake when a ShootingBlockScript child exists. Rotators skip snapshots and redraw
    /// their line end every frame.
    /// </summary>
    private bool isRotator;
    /// <summary>
    /// Only the first set flag among X, Y and Z is used.
    /// </summary>
    public bool rotateX = true;
    public bool rotateY;
    public bool rotateZ;
    public bool counterRotate;
    /// <summary>
    /// The button fades out only when this is set on every one of its walls.
    /// </summary>
    public bool isConnectedObjectDestroyed;

    /// <summary>
    /// Pushes position, destroyed state and target index onto stacks sized
    /// TimeKeeper.MAX_SNAPSHOTS, overwriting the top slot when full.
    /// </summary>
    public void TakeSnapshot()
    {
        if (!isRotator)
        {
            if (initIsDestroyed == null)
            {
                initIsDestroyed = new bool[TimeKeeper.MAX_SNAPSHOTS];
                initPosition = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
                initTargetIndex = new int[TimeKeeper.MAX_SNAPSHOTS];
            }

            if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
            {
                snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
            }

            initPosition[snapshotCounter] = transform.position;
            initIsDestroyed[snapshotCounter] = isDestroyed;
            initTargetIndex[snapshotCounter] = targetActionIndex;
            snapshotCounter++;
        }
    }

    /// <summary>
    /// Pops one snapshot, restoring only the destroyed state. If the wall is destroyed now but was
    /// not then, it is reactivated, grown from zero to its current scale over 0.1s and its line
    /// faded in. isDestroyed is cleared first so FadeLineIn does not skip it.
    /// </summary>
    public void RevertSnapshot()
    {
        if (!isRotator)
        {
            if (isDestroyed && !initIsDestroyed[snapshotCounter - 1])
            {
                isDestroyed = initIsDestroyed[snapshotCounter - 1];
                gameObject.SetActive(true);
                Vector3 scale = transform.localScale;
                transform.localScale = Vector3.zero;
                transform.DOScale(scale, 0.1f);
                FadeLineIn(0.1f, 0);
            }
            isDestroyed = initIsDestroyed[snapshotCounter - 1];
            snapshotCounter--;
            if (snapshotCounter < 0)
            {
                snapshotCounter = 0;
            }

        }

    }

    public void InitButton(ForceFieldActionButtonScript button, MyVectorLine line)
    {
        connectedButton = button;
        vectorLine = line;
    }

    /// <summary>
    /// With a target point, it stores the index, marks the wall moving and tweens to that action
    /// point over 0.2s, redrawing the line each step from its current start. OnMoveComplete then
    /// marks that point current. The index must lie within buttonActionPoints.
    /// </summary>
    public void OnButtonClicked(int targetActionIndexIn)
    {
        if (targetPoint == null)
        {
            if (isRotator)
            {
                if (isMoving)
                {
                    return;
                }

                Quaternion newRot = transform.localRotation;
                float xAngle = 0;
                float yAngle = 0;
                float zAngle = 0;
                if (rotateX)
                {
                    xAngle = 90;
                }
                else if (rotateY)
                {
                    yAngle = 90;
                }
                else if (rotateZ)
                {
                    zAngle = 90;
                }

                // Flips the sign, so for example rotateY with counterRotate turns -90 about Y.
                if (counterRotate)
                {
                    xAngle *= -1;
                    yAngle *= -1;
                    zAngle *= -1;

                }

                newRot *= Quaternion.Euler(xAngle, yAngle, zAngle);
                transform.DOLocalRotateQuaternion(newRot, 0.12f).OnComplete(OnRotationComplete);
                isMoving = true;
            }
            return;
        }

        if (isMoving)
        {
            return;
        }

        targetActionIndex = targetActionIndexIn;
        isMoving = true;
        isButtonClicked = !isButtonClicked;
        for (int i = 0; i < buttonActionPoints.Length; i++)
        {
            buttonActionPoints[i].isCurrent = false;
        }

        transform.DOMove(buttonActionPoints[targetActionIndexIn].initPosition, 0.2f).OnUpdate(()=>OnMoveUpdate( vectorLine.vectorLine.points3[0]))
            .OnComplete(() => OnMoveComplete(buttonActionPoints[targetActionIndexIn]));

    }

     void OnRotationComplete()
    {
        isMoving = false;
    }

    public void OnMoveUpdate( Vector3 from)
    {


        if (vectorLine != null)
        {
            vectorLine.vectorLine.points3[0] = from;
            vectorLine.vectorLine.points3[1] = transform.position;
        }

    }

    public void UpdateLinePosition()
    {
        if (vectorLine != null)
        {
            vectorLine.vectorLine.points3[1] = transform.position;
        }
    }

    /// <summary>
    /// Marks the action point whose position equals the wall's and returns its index.
    /// Vector3.Equals compares exactly, so a near miss returns 0 with no point marked; with several
    /// matches the last one wins.
    /// </summary>
    public int SetAndGetCurrentIndex()
    {

        int currentIndex = 0;
        for (int i = 0; i < buttonActionPoints.Length; i++)
        {
            if (transform.position.Equals(buttonActionPoints[i].initPosition))
            {
                buttonActionPoints[i].isCurrent = true;
                currentIndex = i;
            }
            else
            {
                buttonActionPoints[i].isCurrent = false;
            }
        }

        return currentIndex;
    }
    /// <summary>
    /// Kills any running alpha tween so two fades never run at once, then tweens alpha to 1 after
    /// the delay. Skipped for destroyed walls.
    /// </summary>
    public void FadeLineIn(float  duration, float delay)
    {
        if (vectorLine != null &&  !isDestroyed && !isConnectedObjectDestroyed)
        {
            if (vectorLine.tweenAlpha != null)
            {
                vectorLine.tweenAlpha.Kill();
            }

            vectorLine.tweenAlpha = DOTween.ToAlpha(() => vectorLine.vectorLine.color, x => vectorLine.vectorLine.color = x, 1, duration).SetDelay(delay).OnComplete(OnFadeLineInComplete);

        }
    }

    /// <summary>
    /// Like FadeLineIn, but tweens alpha to 0 and ignores the destroyed flags.
    /// </summary>
    public void FadeLineOut(float duration)
    {
        if (vectorLine != null)
        {
            if (vectorLine.tweenAlpha != null)
            {
                vectorLine.tweenAlpha.Kill();
            }
            vectorLine.tweenAlpha = DOTween.ToAlpha(() => vectorLine.vectorLine.color, x => vectorLine.vectorLine.color = x, 0, duration).OnComplete(OnFadeLineOutComplete);
        }

	}

    private void OnFadeLineOutComplete()
    {
        vectorLine.tweenAlpha = null;
    }

    private void OnFadeLineInComplete()
    {
        vectorLine.tweenAlpha = null;
    }

    private void OnMoveComplete(ButtonActionPoint actionPoint)
    {
        isMoving = false;
        actionPoint.isCurrent = true;
    }

    private void Awake()
    {
        buttonActionPoints = GetComponentsInChildren<ButtonActionPoint>();
        originalPosition = transform.position;
        ShootingBlockScript shootingScript = GetComponentInChildren<ShootingBlockScript>();
        if (shootingScript!=null)
        {
            isRotator = true;
        }

    }

    void Start()
    {

    }

    void Update()
    {
        if (isRotator)
        {
            UpdateLinePosition();
        }
    }

    /// <summary>
    /// Stops this wall's tweens and fades its line. If it has a line, it also schedules
    /// ExplodeObject 0.05s later through ExplodeInstance. The immediate ExplodeObject call and
    /// setting isDestroyed happen only while the wall is not yet destroyed.
    /// </summary>
    public void Explode()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("glass_break", 1, 0.7f);

        DarkTonic.MasterAudio.MasterAudio.PlaySound("ff_anihilate_voxels", 1);
        transform.DOKill();
        if (vectorLine != null)
        {
            DG.Tweening.DOTween.Kill(vectorLine.vectorLine.color);
        }

        if (vectorLine != null)
        {
            FadeLineOut(0.2f);

            StartCoroutine(ExplodeInstance());
        }
        if (!isDestroyed)
        {
            ExploderSingleton.ExploderInstance.ExplodeObject(gameObject);
            isDestroyed = true;
        }
    }

    /// <summary>
    /// Sets the flag before asking the button, so TryToFadeOut counts this wall as destroyed.
    /// </summary>
    public void FadeOutWithButton()
    {
        isConnectedObjectDestroyed = true;
        if (connectedButton != null)
        {
            connectedButton.TryToFadeOut();
            FadeLineOut(0.1f);
        }
    }

    /// <summary>
    /// Clears the flag before TryToFadeIn, so this wall counts as live.
    /// </summary>
    public void FadeInWithButton()
    {
        isConnectedObjectDestroyed = false;

        if (connectedButton != null)
        {
            connectedButton.TryToFadeIn();
            FadeLineIn(0.1f, 0);
        }
    }

    IEnumerator  DestroyLineCO()
    {
        yield return new WaitForSeconds(0);
        FadeLineOut(0.2f);

        StartCoroutine(ExplodeInstance());
    }

    IEnumerator ExplodeInstance()
    {
        yield return new WaitForSeconds(0.05f);
        ExploderSingleton.ExploderInstance.ExplodeObject(gameObject);

        }

    public bool IsDestroyed()
    {
        return isDestroyed;
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
}
