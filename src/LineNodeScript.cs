using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A stop on the lines a movable block travels along. Links run both ways: a node listed in
/// connectedNodes is connected even if it does not list this node back. The node needs a collider
/// on a layer of TouchAimScript.lineNodesMask so the moving aim finds it.
/// </summary>
public class LineNodeScript : MonoBehaviour
{
    public List<LineNodeScript> connectedNodes;

    private Renderer nodeRenderer;
    private Color originalColor;

    void Awake()
    {
        nodeRenderer = GetComponent<Renderer>();
        if (nodeRenderer != null && nodeRenderer.material != null)
        {
            originalColor = nodeRenderer.material.color;
        }
    }

    public bool IsConnectedTo(LineNodeScript node)
    {
        if (node == null || node == this)
        {
            return false;
        }
        return connectedNodes.Contains(node) || node.connectedNodes.Contains(this);
    }

    /// <summary>
    /// Tints the node while it is an available move of the selected block.
    /// </summary>
    public void SetHighlighted(bool state)
    {
        if (nodeRenderer == null || nodeRenderer.material == null)
        {
            return;
        }

        DOTween.Kill(nodeRenderer.material);
        if (state)
        {
            nodeRenderer.material.DOColor(ColorHelper.hexToColor(ColorConfig.Voxel.SELECTED), 0.1f);
        }
        else
        {
            nodeRenderer.material.DOColor(originalColor, 0.1f);
        }
    }
}
