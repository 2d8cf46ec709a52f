/*
 * Removes a block once every child SideConnector is solved: TryAndDestroy checks them, shrinks the
 * object over 0.3 seconds, then destroys it and asks ConnectorsSolutionManager to refresh and
 * SolutionManager to check level completion.
 */
using DG.Tweening;
using System;
using UnityEngine;

[SerializeField]
public class SideConnectorManager : MonoBehaviour
{
	[SerializeField]
	private SideConnector[] sideConnectors;

	private void Awake()
	{
		this.sideConnectors = base.GetComponentsInChildren<SideConnector>();
	}

	public void TryAndDestroy()
	{
		if (this.CheckConnectorsSolved())
		{
			base.transform.DOScale(0.02f, 0.3f).OnComplete(new TweenCallback(this.DestroySelf));
		}
	}

	private void DestroySelf()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		ConnectorsSolutionManager.Get().RefreshConnectors();
		SolutionManager.Get().CheckLevelComplete();
	}

	public bool CheckConnectorsSolved()
	{
		// One connector reporting IsConnector true means unsolved; an empty array counts as
		// solved.
		for (int i = 0; i < this.sideConnectors.Length; i++)
		{
			if (this.sideConnectors[i].IsConnector())
			{
				return false;
			}
		}
		return true;
	}

	public void ActivateSidesInEditor()
	{
		// Re-collects the children here instead of relying on the array filled in Awake.
		this.sideConnectors = base.GetComponentsInChildren<SideConnector>();
		for (int i = 0; i < this.sideConnectors.Length; i++)
		{
			this.ActivateSide(this.sideConnectors[i]);
		}
	}

	private void ActivateSide(SideConnector side)
	{
		side.ActivateInEditor();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
