/*
 * Draws the level's node network as 3D Vectrosity lines and fades them on request. Start checks
 * each pair of child LineNodeScripts once and adds a line wherever IsConnectedTo holds in either
 * direction; FadeLinesOut later tweens every stored line's alpha to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;

/// <summary>
/// Holds the level's line nodes as children and draws one line for every pair of connected nodes.
/// The lines fade out when the level is complete.
/// </summary>
public class LineNodesContainerScript : MonoBehaviour
{
    private static LineNodesContainerScript instance;

    public float lineWidth = 4.0f;

    private List<VectorLine> lines;

    public static LineNodesContainerScript Get()
    {
        if (instance == null)
        {
            instance = (LineNodesContainerScript)FindObjectOfType(typeof(LineNodesContainerScript));
        }
        return instance;
    }

    void Start()
    {
        lines = new List<VectorLine>();
        LineNodeScript[] nodes = GetComponentsInChildren<LineNodeScript>();

        for (int i = 0; i < nodes.Length; i++)
        {
            // Starting j at i + 1 visits each pair once, so a link listed on both nodes still
            // gives one line; three linked nodes give at most three lines.
            for (int j = i + 1; j < nodes.Length; j++)
            {
                if (nodes[i].IsConnectedTo(nodes[j]))
                {
                    lines.Add(CreateLine(nodes[i].transform.position, nodes[j].transform.position));
                }
            }
        }
    }

    private VectorLine CreateLine(Vector3 from, Vector3 to)
    {
        List<Vector3> points = new List<Vector3>();
        points.Add(from);
        points.Add(to);
        VectorLine line = new VectorLine("LineNodesLine", points, lineWidth);
        line.SetColor(ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE));
        line.Draw3D();
        return line;
    }

    public void FadeLinesOut()
    {
        // The list is built only in Start, so an earlier call does nothing.
        if (lines == null)
        {
            return;
        }

        for (int i = 0; i < lines.Count; i++)
        {
            // A local per pass, so each tween's lambdas hold their own line.
            VectorLine line = lines[i];
            DOTween.ToAlpha(() => line.color, x => line.color = x, 0, 0.5f);
        }
    }
}
