using UnityEngine;

public class LaserShaftsController : MonoBehaviour {

  private static LaserShaftsController instance;

  private LaserShaft activeLaserShaft;
  
  /// <summary>
  /// Get this instance.
  /// </summary>
  /// <returns>The get.</returns>
	public static LaserShaftsController Get() {
    if (instance == null)
			instance = (LaserShaftsController)FindObjectOfType (typeof(LaserShaftsController));
		return instance;
	}

  /// <summary>
  /// Sets the active laser shaft.
  /// </summary>
  /// <returns><c>true</c>, if active laser shaft was set, <c>false</c> otherwise.</returns>
  /// <param name="laserShaft">Laser shaft.</param>
  public bool SetActiveLaserShaft(LaserShaft laserShaft) {
    if (activeLaserShaft == null) {
      activeLaserShaft = laserShaft;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Moves to new group.
  /// </summary>
  /// <param name="targetGroup">Target group.</param>
  public void MoveToNewGroup(GameObject targetGroup) {
    activeLaserShaft.transform.parent = targetGroup.transform;
  }

  public LaserShaft GetActiveLaserShaft() {
    return activeLaserShaft;
  }

  /// <summary>
  /// Deselects and clears the active laser shaft.
  /// </summary>
  public void ResetActiveLaserShaft() {
    activeLaserShaft.DeSelect();
    activeLaserShaft = null;
  }

  /// <summary>
  /// Determines whether this instance is active laser shaft the specified laserShaft.
  /// </summary>
  /// <returns><c>true</c> if this instance is active laser shaft the specified laserShaft; otherwise, <c>false</c>.</returns>
  /// <param name="laserShaft">Laser shaft.</param>
  public bool IsActiveLaserShaft(LaserShaft laserShaft) {
    if (activeLaserShaft == null)
      return false;
    return activeLaserShaft.Equals(laserShaft);
  }

  /// <summary>
  /// Moves the active laser shaft to position.
  /// </summary>
  /// <param name="position">Position.</param>
  public void MoveActiveLaserShaftToPosition(Vector3 position) {
  }

  // Use this for initialization
  void Start () {

	}

  // Update is called once per frame
  void Update () {

	}
}
