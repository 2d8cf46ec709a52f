using UnityEngine;
using DG.Tweening;
using Vectrosity;

//This class is responsible for animating the vecor lines from one VoxelBlock to another
//Not rest! Only animaion and Vector management
public class MyVectorLine : MonoBehaviour {
  public bool isBusy;
  public Transform fromVoxelPosition;
  public VectorLine vectorLine;
  private Vector3 toViewportPosition;
  private SpriteRenderer spriteRenderer;
  public Tween tweenAlpha;

  public void Init() {
    fromVoxelPosition = new GameObject().transform;
    spriteRenderer = fromVoxelPosition.gameObject.AddComponent<SpriteRenderer>();
    spriteRenderer.sprite = GameAssetsHolder.Get().CONNECTOR_TYPE_SQUARE;
    spriteRenderer.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    ResetPosition();
  }

	/// <summary>
  /// Animates the move towards.
  /// </summary>
  /// <param name="startPosition">Start position.</param>
  /// <param name="toPosition">To position.</param>
  /// <param name="time">Time.</param>
  /// <param name="delay">Delay.</param>
  /// <param name="color">Color.</param>
	public void AnimateMoveTowards(Vector3 startPosition, Vector3 toPosition, float time, float delay, Color color) {
    fromVoxelPosition.position = startPosition;
    toViewportPosition = Camera.main.WorldToViewportPoint(toPosition);
    spriteRenderer.color = color;
		fromVoxelPosition.DOMove(toPosition, time, false)
			.SetDelay(delay)
      .OnComplete(()=>OnMoveComplete());
	}

  // Update is called once per frame
  void Update () {
    if (isBusy) {
      vectorLine.points3[0] = fromVoxelPosition.position;
      vectorLine.points3[1] =  Camera.main.ViewportToWorldPoint(toViewportPosition);
    }
  }

  private void ResetPosition() {
    fromVoxelPosition.position = Vector3.one * 1000;
    if (vectorLine != null) {
      vectorLine.points3[0] = fromVoxelPosition.position;
      vectorLine.points3[1] = fromVoxelPosition.position;
    }
  }

  private void OnMoveComplete() {
    isBusy = false;
    ResetPosition();
  }
}
