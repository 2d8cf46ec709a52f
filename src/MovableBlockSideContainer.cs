using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Makes a voxel group movable with the block-mover weapon. It sits beside the group under the
/// block's root (its parent), at a line node; a move carries the whole root to a connected line node
/// in the dragged direction. Each move is one rewind step.
/// </summary>
public class MovableBlockSideContainer : MonoBehaviour
{
    public float moveTime = 0.3f;

    private LineNodeScript currentNode;
    private List<LineNodeScript> highlightedNodes;
    private MovePointerScript movingAimHelper;
    private Transform movingAimHelperTarget;
    public bool isMoving;

    private Vector3[] positionSnapshot;
    private int snapshotCounter = 0;

    void Awake()
    {
        highlightedNodes = new List<LineNodeScript>();
    }

    /// <summary>
    /// Tells the block's aim nodes and shooting block that they belong to this movable block, finds the
    /// node it stands on and keeps its start as the first rewind entry.
    /// </summary>
    void Start()
    {
        if (transform.parent != null)
        {
            AimNode[] aimNodes = transform.parent.GetComponentsInChildren<AimNode>();
            for (int i = 0; i < aimNodes.Length; i++)
            {
                if (aimNodes[i].transform != transform)
                {
                    aimNodes[i].SetMovableBlockScript(this);
                }
            }

            ShootingBlockScript[] shooters = transform.parent.GetComponentsInChildren<ShootingBlockScript>();
            for (int i = 0; i < shooters.Length; i++)
            {
                shooters[i].SetMovableBlockSideContainer(this);
            }
        }

        currentNode = FindClosestNode(transform.position);
        TakeSnapshot();
    }

    private Transform GetBlockRoot()
    {
        return transform.parent != null ? transform.parent : transform;
    }

    private LineNodeScript FindClosestNode(Vector3 position)
    {
        LineNodeScript[] nodes = FindObjectsOfType<LineNodeScript>();
        LineNodeScript closest = null;
        float closestDistance = 0.5f;
        for (int i = 0; i < nodes.Length; i++)
        {
            float distance = Vector3.Distance(nodes[i].transform.position, position);
            if (distance < closestDistance)
            {
                closest = nodes[i];
                closestDistance = distance;
            }
        }
        return closest;
    }

    public bool IsConnectedToNode(LineNodeScript node)
    {
        return currentNode != null && currentNode.IsConnectedTo(node);
    }

    /// <summary>
    /// Tints every node the block can move to from where it stands.
    /// </summary>
    public void HighlightAvailableMoves()
    {
        DeselectAvailablePositions();
        if (currentNode == null)
        {
            return;
        }

        LineNodeScript[] nodes = FindObjectsOfType<LineNodeScript>();
        for (int i = 0; i < nodes.Length; i++)
        {
            if (currentNode.IsConnectedTo(nodes[i]))
            {
                nodes[i].SetHighlighted(true);
                highlightedNodes.Add(nodes[i]);
            }
        }
    }

    public void DeselectAvailablePositions()
    {
        for (int i = 0; i < highlightedNodes.Count; i++)
        {
            if (highlightedNodes[i] != null)
            {
                highlightedNodes[i].SetHighlighted(false);
            }
        }
        highlightedNodes.Clear();
        CancelAnimation();
    }

    /// <summary>
    /// Shows a pointer over the node the drag aims at.
    /// </summary>
    public void CreateMovingAimHelper(Transform nodeTransform)
    {
        if (movingAimHelper != null && movingAimHelperTarget == nodeTransform)
        {
            return;
        }
        CancelAnimation();

        movingAimHelper = MovePointerScript.CreateInstance(GameAssetsHolder.Get().movePointerPrefab);
        if (movingAimHelper != null)
        {
            movingAimHelper.transform.position = nodeTransform.position;
            movingAimHelperTarget = nodeTransform;
        }
    }

    /// <summary>
    /// Fades the aim pointer out.
    /// </summary>
    public void CancelAnimation()
    {
        if (movingAimHelper != null)
        {
            movingAimHelper.FadeOut();
        }
        movingAimHelper = null;
        movingAimHelperTarget = null;
    }

    /// <summary>
    /// Moves toward the nearest connected node lying in the dragged direction (the node TouchAimScript
    /// aims at: along minus the side's direction vector). Nothing happens, and no rewind step is taken,
    /// when no such node exists.
    /// </summary>
    public void TryToMoveTowardsDirection(EBlockSides direction)
    {
        if (isMoving || currentNode == null)
        {
            return;
        }

        Vector3 moveDirection = -TouchAimScript.GetDirectionVectorFromDetectedSide(direction).normalized;
        LineNodeScript targetNode = null;
        float targetDistance = float.MaxValue;

        LineNodeScript[] nodes = FindObjectsOfType<LineNodeScript>();
        for (int i = 0; i < nodes.Length; i++)
        {
            if (!currentNode.IsConnectedTo(nodes[i]))
            {
                continue;
            }

            Vector3 toNode = nodes[i].transform.position - transform.position;
            float distance = toNode.magnitude;
            // Within about 45 degrees of the drag.
            if (distance > 0 && Vector3.Dot(toNode / distance, moveDirection) > 0.7f && distance < targetDistance)
            {
                targetNode = nodes[i];
                targetDistance = distance;
            }
        }

        if (targetNode == null)
        {
            return;
        }

        TimeKeeper.Get().TakeSnapshot();
        MoveToNode(targetNode);
    }

    private void MoveToNode(LineNodeScript targetNode)
    {
        isMoving = true;
        TouchAimScript.Get().SetIsMovingABlock(true);

        Transform root = GetBlockRoot();
        Vector3 offset = targetNode.transform.position - transform.position;
        currentNode = targetNode;

        root.DOMove(root.position + offset, moveTime).OnComplete(OnMoveComplete);
    }

    private void OnMoveComplete()
    {
        isMoving = false;
        TouchAimScript.Get().SetIsMovingABlock(false);
    }

    /// <summary>
    /// Pushes the block's position onto a stack of at most 50, like the other snapshots.
    /// </summary>
    public void TakeSnapshot()
    {
        if (positionSnapshot == null)
        {
            positionSnapshot = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
        }

        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }

        positionSnapshot[snapshotCounter] = GetBlockRoot().position;

        snapshotCounter++;
    }

    /// <summary>
    /// Pops the latest snapshot and puts the block back where it was then.
    /// </summary>
    public void RevertSnapshot()
    {
        if (snapshotCounter == 0)
        {
            return;
        }

        Transform root = GetBlockRoot();
        root.DOKill();
        if (isMoving)
        {
            isMoving = false;
            TouchAimScript.Get().SetIsMovingABlock(false);
        }

        root.position = positionSnapshot[snapshotCounter - 1];
        currentNode = FindClosestNode(transform.position);

        snapshotCounter--;
    }
}
