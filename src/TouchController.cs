/*
 * Turns a mouse drag over the cube's sides into a rotation. On press, it ray-casts into
 * rubikCubeLayerMask and remembers the nearest RubikSideManager. On release, it measures the drag
 * in viewport space, maps its angle to an EBlockSides direction, and after 0.1 seconds hands
 * selectedRubikCubes to rubikBlocksRotator. ResetRubikCubes resets every side under the touched
 * side's grandparent and clears the selection, so it needs touchedRubikCube to still be set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchController : MonoBehaviour {

	 private static TouchController instance;

   private Vector3 touchDownPosition = Vector3.zero;
   private Vector3 touchDownPositionWorld = Vector3.zero;
   private Vector3 touchUpPosition = Vector3.zero;
   private bool buttonDown = false;
   private bool rotate = true;

   public LayerMask rubikCubeLayerMask;

   private RubikSideManager touchedRubikCube;
   /// <summary>
   /// Start replaces this with an empty list, so any entries set in the Inspector are dropped.
   /// </summary>
   public List<RubikSideManager> selectedRubikCubes;
   public RubikBlocksRotator rubikBlocksRotator;

	 public static TouchController Get() {
		 if (instance == null)
			 instance = FindObjectOfType<TouchController>();
		 return instance;
	 }

   // Use this for initialization
   void Start () {
     selectedRubikCubes = new List<RubikSideManager>();
	}

  public bool IsButtonDown() {
    return buttonDown;
  }

	// Update is called once per frame
	void Update () {
    if (Input.GetMouseButtonDown(0)) {
      buttonDown = true;
      // The press is stored in viewport coordinates (0..1), so the drag threshold below is
      // relative to screen size rather than pixels.
      touchDownPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
      touchDownPositionWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      Ray camRay = Camera.main.ViewportPointToRay(touchDownPosition);
      RaycastHit[] hits = Physics.RaycastAll(camRay, Mathf.Infinity, rubikCubeLayerMask.value);
      // The nearest side wins by the distance from its collider's transform to the camera, not by
      // ray hit distance; anything 1000 units or more away is never chosen.
      float minDistance = 1000;
      for (int i = 0; i < hits.Length; i++) {
        if (hits[i].collider != null) {
          float newDistance = Vector3.Distance(hits[i].collider.transform.position, Camera.main.transform.position);
          if (newDistance < minDistance && hits[i].collider.transform != null) {
            RubikSideManager side = hits[i].collider.transform.GetComponent<RubikSideManager>();
            if (side != null) {
              minDistance = newDistance;
              touchedRubikCube = side;
              print("I'm looking at " + touchedRubikCube.transform.name + " at: " + touchedRubikCube.transform.position.x + " " + touchedRubikCube.transform.position.y + " mousePos: " + touchDownPosition.x + " " + touchDownPosition.y + " newDistance: " + newDistance);
            }
          }
        } else {
          print("I'm looking at nothing!");
        }
      }
    }
    if (Input.GetMouseButtonUp(0)) {
      buttonDown = false;
      if (touchedRubikCube != null) {
        touchUpPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        Vector3 mousePosViewport = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        // Gives the drag's angle from press to release in radians, in the range -π to π.
        float radAngle = Mathf.Atan2(mousePosViewport.y - touchDownPosition.y, mousePosViewport.x - touchDownPosition.x);
        Debug.Log("radAngle : " + radAngle + " normalAngle: " + (radAngle * Mathf.Rad2Deg));
        Vector3 mouseUp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Debug.DrawLine (mouseUp, touchDownPositionWorld);
        //Start rotation if touchDown and touchUp point are far enough away and the raySelected object is not null
        if (Vector2.Distance(touchDownPosition , touchUpPosition) > 0.05f && !IsFullAngle(radAngle) && touchedRubikCube != null) {
          // Example: a press at (0.2, 0.2) and release at (0.3, 0.4) gives a distance of about
          // 0.22, which passes the 0.05 check, and an angle of about 63.4 degrees, which maps to
          // X_FORWARD.
          EBlockSides detectedDir = DetectRubikRotationDirection(radAngle);
          touchedRubikCube.CheckForNeighbourRubikCubes(detectedDir);
          // The blocks start turning after a 0.1-second wait.
          StartCoroutine(RotateSelectedBlocks(detectedDir));
          if (!touchedRubikCube.CheckForNeighbourRubikCubes(detectedDir)) {
            Debug.Log("End");
          }
          buttonDown = false;
        } else {
          // No turn starts: the next press must not turn this cube. A turn clears it on reset.
          touchedRubikCube = null;
        }
      }
    }
	}

  private IEnumerator RotateSelectedBlocks(EBlockSides detectedDirection) {
    yield return new WaitForSeconds(0.1f);
    rubikBlocksRotator.AddBlocks(selectedRubikCubes, detectedDirection);
  }

  /// <summary>
  /// Detects the rubik rotation direction.
  /// </summary>
  /// <returns>The rubik rotation direction.</returns>
  private EBlockSides DetectRubikRotationDirection(float radAngle) {
    // Splits the circle into eight 45-degree sectors. Drags near horizontal give Y_FORWARD for
    // 0..45 and -180..-135, and Y_BACKWARD for 135..180 and -45..0. Any angle no sector covers,
    // such as exactly 180, falls back to X_FORWARD.
    float degreeAngle = radAngle * Mathf.Rad2Deg;
    Debug.Log("=======>>>>>> degree Angle: " + (degreeAngle));
    if (degreeAngle >= 0 && degreeAngle < 45) {
      Debug.Log("MOVE C 1");
      return EBlockSides.Y_FORWARD;
    }
    if (degreeAngle >= 45 && degreeAngle < 90) {
      Debug.Log("MOVE B 1");
      return EBlockSides.X_FORWARD;
    }
    if (degreeAngle >= 90 && degreeAngle < 135) {
      Debug.Log("MOVE A 1");
      return EBlockSides.Z_FORWARD;
    }
    if (degreeAngle >= 135 && degreeAngle < 180) {
      Debug.Log("MOVE C 2");
      return EBlockSides.Y_BACKWARD;
    }
    if (degreeAngle >= -180 && degreeAngle < -135) {
      Debug.Log("MOVE D 1");
      return EBlockSides.Y_FORWARD;
    }
    if (degreeAngle >= -135 && degreeAngle < -90) {
      Debug.Log("MOVE A 2");
      return EBlockSides.Z_BACKWARD;
    }
    if (degreeAngle >= -90 && degreeAngle < -45) {
      Debug.Log("MOVE B 2");
      return EBlockSides.X_BACKWARD;
    }
    if (degreeAngle >= -45 && degreeAngle < 0) {
      Debug.Log("MOVE D 2");
      return EBlockSides.Y_BACKWARD;
    }
    return EBlockSides.X_FORWARD;
  }

  /// <summary>
  /// Determines whether the specified radAngle is full angle.
  /// </summary>
  /// <returns><c>true</c> if the specified radAngle is full angle; otherwise, <c>false</c>.</returns>
  /// <param name="radAngle">Rad angle.</param>
  private bool IsFullAngle(float radAngle) {
    // True only for exact multiples of 45 degrees; such drags start no rotation, so a boundary
    // angle never reaches DetectRubikRotationDirection.
    float degreeAngle = radAngle * Mathf.Rad2Deg;
    Debug.Log("=======>>>>>> degree Angle: " + (degreeAngle));
    if (degreeAngle == 0 || degreeAngle == 45 || degreeAngle == 90 || degreeAngle == 135 || degreeAngle == 180 || degreeAngle == -180 || degreeAngle == -135 || degreeAngle == -90 || degreeAngle == -45) {
      return true;
    }
    return false;
  }

  public void ResetRubikCubes() {
    Debug.Log("Reset Rubik Cubes");
    // Goes up two parents from the last touched side and resets every RubikSideManager below that
    // point, so touchedRubikCube must not be null here.
    RubikSideManager[] allRubikCubes = touchedRubikCube.transform.parent.parent.GetComponentsInChildren<RubikSideManager>();
    for (int i = 0; i < allRubikCubes.Length; i++) {
      allRubikCubes[i].ResetRubikCube();
    }
    selectedRubikCubes.Clear();
    touchDownPosition = Vector3.zero;
    // Once this is cleared, a new press must hit a side again before any rotation can start.
    touchedRubikCube = null;
  }
}
