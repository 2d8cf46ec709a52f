/*
 * Keeps a fixed pool of Vectrosity lines, each drawn from a world point to a point given in
 * viewport coordinates. Awake builds eight MyVectorLine objects, each parked far off screen.
 * AnimateLine claims the first line whose isBusy flag is clear, sets both endpoints, starts its
 * move tween and fades its alpha in. A line goes back to the pool only when MyVectorLine clears
 * isBusy after its move ends, so no more than eight lines show at once.
 */
using UnityEngine;
using Vectrosity;
using DG.Tweening;

//This class is responsible to show a line between from _voxelFrom to voxelBlockTo
public class ConnectionLinesManager : MonoBehaviour {

	 private static ConnectionLinesManager instance;
	 private MyVectorLine[] vectorLines;
   private int lineCount = 8;
	 /// <summary>
	 /// Far-off point used as the start of every new line, so an idle line draws off screen.
	 /// </summary>
	 private Vector3 outsideVector;

	void Awake() {
    outsideVector = new Vector3(1000,1000,1000);
    vectorLines = new MyVectorLine[lineCount];
		for (int i = 0; i<lineCount; i++) {
			vectorLines[i] = CreateConnectionLine();
    }
	}

	public static ConnectionLinesManager Get() {
		if (instance == null) {
			instance = (ConnectionLinesManager)FindObjectOfType(typeof(ConnectionLinesManager));
		}
		return instance;
	}

  /// <summary>
  /// `to` is a viewport point (0..1 on each axis) that becomes a world point below; if all eight
  /// lines are busy, the call returns without drawing anything.
  /// </summary>
  public void AnimateLine(Vector3 from, Vector3 to, float delay, VoxelBlock voxel) {
    for (int i = 0; i < vectorLines.Length; i++) {
      if (!vectorLines[i].isBusy) {
        vectorLines[i].isBusy = true;
        Vector3 toWorld = Camera.main.ViewportToWorldPoint(to);
        vectorLines[i].vectorLine.points3[0] = from;
        vectorLines[i].vectorLine.points3[1] = toWorld;
        // The move takes 0.1 seconds after the given delay, and the line's own Update keeps its
        // endpoints following the moving point.
        vectorLines[i].AnimateMoveTowards(from, toWorld, 0.1f, delay, voxel.color);
        FadeBlinkLineIn(vectorLines[i], 0.01f, voxel.color);
        return;
      }
    }
  }

  /// <summary>
  /// Reads its material and texture from TouchAimScript, so that script must already be in the
  /// scene when Awake runs.
  /// </summary>
  private MyVectorLine CreateConnectionLine() {
    MyVectorLine myLine = new GameObject().AddComponent<MyVectorLine>();
    myLine.Init();
	  myLine.vectorLine = VectorLine.SetRay3D(Color.white, outsideVector, Vector3.zero);
	  myLine.vectorLine.textureScale = 1.0f;
	  myLine.vectorLine.layer = LayerMask.NameToLayer("Default");
	  myLine.vectorLine.rectTransform.GetComponent<Renderer>().sortingLayerName = "Lines";
	  // Order -10 draws this line below renderers in the "Lines" sorting layer that have a higher
	  // order.
	  myLine.vectorLine.rectTransform.GetComponent<Renderer>().sortingOrder = -10;
    myLine.vectorLine.material = TouchAimScript.Get().touchLineMaterial;
	  myLine.vectorLine.texture = TouchAimScript.Get().touchLineTexture;
	  //Order matters here. You should always set the width and texture after setting up a VectorLine.
	  myLine.vectorLine.SetWidth (3.0f);
	  myLine.vectorLine.Draw3D();
    return myLine;
  }

  /// <summary>
  /// Kills earlier tweens on this line so two fades never fight over its colour, then snaps alpha
  /// to 0 and tweens it up to 0.15 over the given duration.
  /// </summary>
  private void FadeBlinkLineIn(MyVectorLine myVectorLine, float duration, Color color) {
    if (myVectorLine.vectorLine != null) {
      DOTween.Kill(myVectorLine.vectorLine);
      Color newColor = myVectorLine.vectorLine.color;
      newColor.a = 0;
      myVectorLine.vectorLine.color = newColor;
      DOTween.ToAlpha(() => myVectorLine.vectorLine.color, x => myVectorLine.vectorLine.color = x, 0.15f, duration).SetTarget(myVectorLine.vectorLine);
    }
  }

  /// <summary>
  /// Uses the same kill-then-tween pattern, fading alpha to 0 and calling OnLineFadeOutComplete
  /// when the fade ends.
  /// </summary>
  private void FadeLineOut(MyVectorLine myVectorLine, float duration) {
    if (myVectorLine.vectorLine != null) {
      DOTween.Kill(myVectorLine.vectorLine);
      DOTween.ToAlpha(() => myVectorLine.vectorLine.color, x => myVectorLine.vectorLine.color = x, 0, duration).SetTarget(myVectorLine.vectorLine)
        .OnComplete(()=>OnLineFadeOutComplete(myVectorLine));
    }
  }

  private void OnLineFadeOutComplete(MyVectorLine myVectorLine) {
  }
}
