/*
 * Orbits the camera's parent around targetInCenter and snaps the yaw to multiples of 90 degrees.
 * Start places the camera and turns the parent away by autoAngleFromX with the field of view at 1.
 * StartAutoRotation then widens the view and lets LateUpdate feed a synthetic drag until the
 * turned angle is undone, and that first snap clears levelStartLock. After that, SetButtonDown and
 * LateUpdate turn real drags into rotation, with Update tracking drag direction to tell flings
 * from slow drags. The on-screen buttons are faded out during motion or flying balls and faded
 * back in when the camera settles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine.SceneManagement;


public class CameraTopDownRotator : MonoBehaviour {
	/// <summary>
	/// Cached by Get on first lookup.
	/// </summary>
	private static CameraTopDownRotator instance;
	
	public static bool ROTATE_NORMAL = true; //true ... rotate normal or false...rotate stright up
	public static bool ROTATE_LEFT = true; //true ... rotate left or false...rotate right

	public static bool ROTATE_REVERSE = false;
	public static bool ROTATE_RIGHT = false;

	public float fRadius = 3.0f;
	
	public Transform targetInCenter;

	private bool isRotating;

	private Vector3 originalPosition;

	private bool mouseClicked = false;
	private float cameraRotateSpeed = 0.2f;
	
	private float touchDownPosition = 0.0f;

	private Vector3 lastPosition = Vector3.zero;
	private Vector3 currentPosition = Vector3.zero;
	private Vector3 deltaPosition = Vector3.zero;

	private ForceFieldActionButtonScript[] buttons;
	private bool buttonsHidden = false;

	private bool autoMove = false;

	public float autoAngleFromX = -90.0f;

	private float originY;
	/// <summary>
	/// At level finish the per-frame increment ramps up from 0 by 0.01 until it reaches this value,
	/// which takes about 100 frames.
	/// </summary>
	private float deltaXLevelFinishEndValue = 1.0f;

	private Quaternion originRotation;

	private Quaternion onMouseClickRotation;

	private float deltaX = 0.0f;
	private float deltaY = 0.0f;


	private float autoMoveTime = 0.0f;
	private float totalAutoMoveAngleX = 0.0f;

	/// <summary>
	/// Per-frame steps of the synthetic cursor used by autoMove. Each x unit turns the parent by
	/// cameraRotateSpeed degrees.
	/// </summary>
	private float deltaXIncrementValue = 0.0f;
	private float deltaYIncrementValue = 0.0f;

	/// <summary>
	/// Blocks manual dragging until the first snap completes (OnSnapComplete).
	/// </summary>
	public bool levelStartLock = true;
	public bool isLevelFinish = false;

	private Quaternion currentCameraRotation;

	private Vector3 mouseClickPosition;
	private Vector3 lastFlingDetectionPosition;
	private float flingTimeStart;

	private bool isSnapping = false;

	private float deltaToHide = 0.0f;

	private bool flingDirectionLeft = false;
	private bool flingDirectionDetected = false;

	private bool isSameFlingDirection = true;

	private WeaponButtonScript weaponButtonMover;

	private bool movingTargetDown = false;

	private int flyingBallsCounter;

	public float zoomOutFactor = 1.0f;
	public float zoomOutFactorIPad = 1.0f;

	private bool isWeaponButtonOnScreen = true;

	void Start () {
		CenterCameraOnTargetInCenter();
		
		originalPosition = transform.position;
		originY = transform.position.y;
		originRotation = transform.rotation;
		buttons = FindObjectsOfType<ForceFieldActionButtonScript>();

		// Only ±90 and ±180 set increments, and other angles leave both at zero. For -90, 7 × 0.2
		// = 1.4 degrees per frame, so the intro turn ends after roughly 65 frames.
		if (Mathf.Abs(autoAngleFromX).Equals(90.0f)) {
			deltaXIncrementValue = 7.0f;
			deltaYIncrementValue = 1.0f;
		} 

		if (Mathf.Abs(autoAngleFromX).Equals(180.0f)) {
			deltaXIncrementValue = 7.0f;
			deltaYIncrementValue = 0.5f;
		} 

		SetCameraBeforeAutoRotation();
	}

	private Vector3 autoMoveStartPosition = Vector3.zero;
	/// <summary>
	/// Locks the UI and hides the view with a 1-degree field of view. It turns the parent by
	/// autoAngleFromX, which the auto-move later turns back by |autoAngleFromX|. It also raises the
	/// camera by 80 / 5 = 16 units, clamped to [-9, 40], which the auto-move lowers again.
	/// </summary>
	private void SetCameraBeforeAutoRotation() {
		UIScript.Get().SetUiLocked(true);

		transform.parent.RotateAround(targetInCenter.position, targetInCenter.up, autoAngleFromX);

		deltaPosition.y = 80.0f;
		transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y + ((deltaPosition.y / 5.0f) * 1.0f), -9.0f, 40.0f), transform.position.z);
		Vector3 targetDir = targetInCenter.position - transform.position;
		transform.rotation = Quaternion.LookRotation(targetDir);
		autoMoveTime = 0.0f;

		Camera.main.fov = 1.0f;
	}

	public void StartAutoRotation() {
		// Auto-move only starts once the 0.3 s zoom to 45 degrees finishes.
		Camera.main.DOFieldOfView(45.0f, 0.3f).OnComplete(StartAutoMove);
	}

	/// <summary>
	/// Ignored while the user is dragging. The increment restarts at zero so the finish spin ramps
	/// up, and last equals current so the first synthetic delta is zero.
	/// </summary>
	public void StartAutoRotationLevelFinish() {
		DebugCamera();

		isLevelFinish = true;

		if (mouseClicked == false) {
			autoMove = true;

			deltaXIncrementValue = 0.0f;

			currentPosition = new Vector2(deltaX, deltaY);
			lastPosition = currentPosition;

			autoMoveTime = 0.0f;
			FadeOut();
			totalAutoMoveAngleX = 0.0f;
			
			DebugCamera();
		}
	}

	public void MoveLevelCenterDown() {
		float delay = 0.2f;
		// The target drops 20 units over 2 s. The coroutine below waits the same delay before
		// setting movingTargetDown, so the camera starts tracking it as it moves.
		targetInCenter.DOLocalMoveY(targetInCenter.position.y - 20f, 2f).SetEase(Ease.InOutSine).SetUpdate(UpdateType.Late).SetDelay(delay);
		StartCoroutine(MovingTargetDownCO(delay));
	}

	private IEnumerator MovingTargetDownCO(float delay) {
		yield return new WaitForSeconds(delay);
		movingTargetDown = true;

		StartAutoRotationLevelFinish();
	}

	private void StartAutoMove() {
		autoMove = true;
	}

	public void SetButtonDown(bool state) {
		// Presses on UI are ignored, but releases are still processed.
		if (TouchAimScript.Get().IsPointerOverUIObjectStatic() && state) {
			return;
		}

		bool prevMouseClicked = mouseClicked;

		if (levelStartLock && autoMove && state) {
			// Pressing during the intro speeds it to 50 × 0.2 = 10 degrees per frame.
			deltaXIncrementValue = 50.0f;
		}
		
		// At level finish, releasing while stopped resumes the spin, and pressing during the spin
		// stops it. lastPosition is set to the mouse so the next manual delta starts near zero.
		if (isLevelFinish && autoMove == false && state == false) {
			mouseClicked = state;
			StartAutoRotationLevelFinish();
		}
		
		if (isLevelFinish && autoMove && state) {
			lastPosition = Input.mousePosition;
			autoMove = false;
			mouseClicked = state;
		}

		// At level finish mouseClicked has already been set above, so LateUpdate can still zoom by
		// vertical drag.
		if (isLevelFinish || levelStartLock) {
			return;
		}

		if (autoMove && Input.touchCount != 1) {
			return;
		}

		mouseClicked = state;
		if (mouseClicked) {
			DOTween.Kill(transform.parent);
			deltaToHide = 0.0f;
			mouseClickPosition = Input.mousePosition;
			lastFlingDetectionPosition = mouseClickPosition;
			flingTimeStart = Time.time;

			currentPosition = Input.mousePosition;
			
			flingDirectionDetected = false;
			
			lastPosition = currentPosition;
			deltaPosition = currentPosition - lastPosition;

			// Rounded to three decimals so the comparison on release tolerates float noise.
			onMouseClickRotation = transform.parent.rotation;
			onMouseClickRotation.x = Round(onMouseClickRotation.x, 3);
			onMouseClickRotation.y = Round(onMouseClickRotation.y, 3);
			onMouseClickRotation.z = Round(onMouseClickRotation.z, 3);
			onMouseClickRotation.w = Round(onMouseClickRotation.w, 3);
		} else {
			if (prevMouseClicked == true && isSnapping == false) {
				float pressDuration = Time.time - flingTimeStart;

				bool leftSide = mouseClickPosition.x >= Input.mousePosition.x;
				// Combines the press-time quaternion's x and z with the current yaw snapped to 90
				// degrees. The comparison below is true when this rounds to the same rotation that
				// was recorded at press.
				Vector3 prevMouseClickAngle = new Vector3(onMouseClickRotation.x, DetectSnapAngle(transform.parent.localEulerAngles.y), onMouseClickRotation.z);
				Quaternion prevMouseClickRotation = Quaternion.Euler(prevMouseClickAngle);
				prevMouseClickRotation.x = Round(prevMouseClickRotation.x, 3);
				prevMouseClickRotation.y = Round(prevMouseClickRotation.y, 3);
				prevMouseClickRotation.z = Round(prevMouseClickRotation.z, 3);
				prevMouseClickRotation.w = Round(prevMouseClickRotation.w, 3);
				bool rotationCompareResult = prevMouseClickRotation.x.Equals(onMouseClickRotation.x) && prevMouseClickRotation.y.Equals(onMouseClickRotation.y) && prevMouseClickRotation.z.Equals(onMouseClickRotation.z);
				// A press of 90 ms or less, or one that stayed in the same snap sector without
				// reversing, counts as a flick. Otherwise the camera snaps to the nearest quarter.
				if (pressDuration <= 0.090f || (rotationCompareResult && isSameFlingDirection)) {//jumped more than a frame
					if (Mathf.RoundToInt(mouseClickPosition.x) != Mathf.RoundToInt(Input.mousePosition.x)) { //fling
						FadeOut();

						float newSnapYAngle = 45.0f;
						if (leftSide == true) {
							newSnapYAngle *= -1.0f;
						}

						// The fling adds 45 degrees in the drag direction before snapping. For
						// example, yaw 10 dragged right becomes 55, which snaps to 90, and yaw 80
						// dragged left becomes 35, which snaps to 0.
						Snap(DetectSnapAngle(transform.parent.localEulerAngles.y + newSnapYAngle));
					} else if (Mathf.RoundToInt(mouseClickPosition.x) != Mathf.RoundToInt(Input.mousePosition.x) || 
					    Mathf.RoundToInt(mouseClickPosition.y) != Mathf.RoundToInt(Input.mousePosition.y)) { 
						// Vertical-only movement forces a snap even when the yaw already matches,
						// so the height tween back to originalPosition.y still runs.
						Snap(DetectSnapAngle(transform.parent.localEulerAngles.y), true);
					} else {
						FadeIn();
					}
				} else {
					Snap(DetectSnapAngle(transform.parent.localEulerAngles.y));
				}
			} else {
				Snap(DetectSnapAngle(transform.parent.localEulerAngles.y));
			}

			// Direction tracking is reset after each real release.
			if (prevMouseClicked == true) {
				isSameFlingDirection = true;
				flingDirectionLeft = false;
				flingDirectionDetected = false;
			}
		}
	}

	void Update() {
		if (mouseClicked) {
			// After the first direction is known, any later horizontal move over 0.01 px in the
			// other direction clears isSameFlingDirection for the rest of the press.
			if (flingDirectionDetected) {
				bool movingLeft = false;
				bool flingAssigned = false;
				
				float errorMargin = 0.01f;
				if (Mathf.Abs(lastFlingDetectionPosition.x - Input.mousePosition.x) > errorMargin) {
					if (lastFlingDetectionPosition.x > Input.mousePosition.x) {
						movingLeft = true;
						flingAssigned = true;
					} else if (lastFlingDetectionPosition.x < Input.mousePosition.x) {
						movingLeft = false;
						flingAssigned = true;
					}
					
					if (movingLeft != this.flingDirectionLeft && flingAssigned == true) {
						isSameFlingDirection = false;
					}
				}
				
				lastFlingDetectionPosition = Input.mousePosition;
			}
			
			
			// The first frame the pointer differs from the press point records the initial drag
			// direction.
			if (mouseClickPosition != Input.mousePosition && flingDirectionDetected == false) {
				if (lastFlingDetectionPosition.x > Input.mousePosition.x) {
					flingDirectionLeft = true;
					flingDirectionDetected = true;
				} else if (lastFlingDetectionPosition.x < Input.mousePosition.x) {
					flingDirectionLeft = false;
					flingDirectionDetected = true;
				}
				
				lastFlingDetectionPosition = Input.mousePosition;
			}
		}
	}
	
	/// <summary>
	/// Keeps the parent's current x and z Euler angles and replaces only the yaw. It skips the
	/// tween and only restores the UI when the rounded rotation already matches, unless it is
	/// forced or levelStartLock is still set.
	/// </summary>
	private void Snap(float newSnapYAngle, bool forceSnap = false) {
		DOTween.Kill(transform.parent);

		Vector3 snap= new Vector3(transform.parent.localEulerAngles.x, newSnapYAngle, transform.parent.localEulerAngles.z);

		Quaternion rotateToQuat = Quaternion.Euler(snap);
		rotateToQuat.x = Round(rotateToQuat.x, 3);
		rotateToQuat.y = Round(rotateToQuat.y, 3);
		rotateToQuat.z = Round(rotateToQuat.z, 3);
		rotateToQuat.w = Round(rotateToQuat.w, 3);
		bool rotationCompareResult = rotateToQuat.x.Equals(Round(transform.parent.localRotation.x, 3)) && 
			rotateToQuat.y.Equals(Round(transform.parent.localRotation.y, 3)) && 
				rotateToQuat.z.Equals(Round(transform.parent.localRotation.z, 3)) &&
				rotateToQuat.w.Equals(Round(transform.parent.localRotation.w, 3));//DETECTING FROM WHAT Y ANGLE WE STARTED, AND SNAP TO THAT


		if (rotationCompareResult == false || levelStartLock == true || forceSnap == true) {
			UIScript.Get().SetUiLocked(true);

			// Rounding to one decimal lets GetCameraRotation match exact constants. For example,
			// yaw 90 gives (0, 0.7071, 0, 0.7071), which becomes (0, 0.7, 0, 0.7).
			rotateToQuat.x = Round(rotateToQuat.x, 1);
			rotateToQuat.y = Round(rotateToQuat.y, 1);
			rotateToQuat.z = Round(rotateToQuat.z, 1);
			rotateToQuat.w = Round(rotateToQuat.w, 1);
			currentCameraRotation = rotateToQuat;

			// The parent rotation and the camera height tween run together for 0.2 s. isSnapping
			// blocks fling handling on release until the height tween ends.
			transform.parent.DORotate(snap, 0.2f).OnComplete(OnSnapComplete);
			isSnapping = true;
			transform.DOKill();
			transform.DOMoveY(originalPosition.y, 0.2f).OnUpdate(OnRotationSnapUpdate).OnComplete(OnRotationSnapComplete);
		} else {
			FadeIn();
			UIScript.Get().SetUiLocked(false);
		}
	}

	/// <summary>
	/// Example: Round(0.70710678, 1) gives Round(7.07) / 10 = 0.7.
	/// </summary>
	public static float Round( float value, int digits ) {
		float mult = Mathf.Pow( 10.0f, digits );
		return Mathf.Round( value * mult ) / mult;
	}

	/// <summary>
	/// Reads the rounded rotation stored by the last tweened snap. Yaw 270 gives (0, 0.7, 0, -0.7),
	/// which maps to Z_FORWARD. The live parent rotation (0, 0, 0, -1) is the same orientation as
	/// identity. Any rotation that matches no constant falls back to X_FORWARD.
	/// </summary>
	public EBlockSides GetCameraRotation() {
		Quaternion yaw0;
		yaw0 = new Quaternion();
		yaw0.x = 0.0f;
		yaw0.y = 0.0f;
		yaw0.z = 0.0f;
		yaw0.w = 1.0f;

		Quaternion yaw0Negated;
		yaw0Negated = new Quaternion();
		yaw0Negated.x = 0.0f;
		yaw0Negated.y = 0.0f;
		yaw0Negated.z = 0.0f;
		yaw0Negated.w = -1.0f;
		if (currentCameraRotation.Equals(yaw0) || transform.parent.rotation.Equals(yaw0Negated)) {
			return EBlockSides.Y_FORWARD;
		}
		
		Quaternion yaw90;
		yaw90 = new Quaternion();
		yaw90.x = 0.0f;
		yaw90.y = 0.7f;
		yaw90.z = 0.0f;
		yaw90.w = 0.7f;
		if (currentCameraRotation.Equals(yaw90)) {
			return EBlockSides.X_FORWARD;
		}
		
		Quaternion yawMinus90;
		yawMinus90 = new Quaternion();
		yawMinus90.x = 0.0f;
		yawMinus90.y = 0.7f;
		yawMinus90.z = 0.0f;
		yawMinus90.w = -0.7f;
		if (currentCameraRotation.Equals(yawMinus90)) {
			return EBlockSides.Z_FORWARD;
		}

		Quaternion yaw180;
		yaw180 = new Quaternion();
		yaw180.x = 0.0f;
		yaw180.y = 1.0f;
		yaw180.z = 0.0f;
		yaw180.w = 0.0f;
		if (currentCameraRotation.Equals(yaw180)) {
			return EBlockSides.Y_BACKWARD;
		}

		return EBlockSides.X_FORWARD;
	}

	public void KillAnimations() {
		DOTween.Kill (transform.parent);
	}

	/// <summary>
	/// The BLOCK_MOVER button is looked up once. If it is absent, isWeaponButtonOnScreen stops any
	/// further lookups.
	/// </summary>
	private void OnSnapComplete() {
		levelStartLock = false;
		UIScript.Get().SetUiLocked(false);
		buttonsHidden = false;
		WeaponButtonsManager.Get().RecalculatePositions(true);
		FadeIn();



		if (weaponButtonMover == null && isWeaponButtonOnScreen) {
			weaponButtonMover = WeaponButtonsManager.Get().GetWeaponButtonOfType(EWeaponType.BLOCK_MOVER);
			
			if (weaponButtonMover == null) {
				isWeaponButtonOnScreen = false;
			}
		}
	}

	/// <summary>
	/// Sectors are centred on the quarter angles, e.g. 44.9 gives 0, 45 gives 90 and 314 gives 270.
	/// Negative input falls to 0 through the &lt; 45 test, and 360 or more falls to 0 through the
	/// &gt;= 315 test.
	/// </summary>
	private float DetectSnapAngle(float degAngle)  {
		float snapYAngle = 0;
		if (degAngle >= 315 || degAngle < 45) {
			snapYAngle = 0;
		} else if (degAngle >= 45 && degAngle < 135) {
			snapYAngle = 90;
		} else if (degAngle >= 135 && degAngle < 225) {
			snapYAngle = 180;
		} else if (degAngle >= 225 && degAngle < 315) {
			snapYAngle = 270;
		}
		return snapYAngle;
	}
	
	private void LateUpdate() {
		if (mouseClicked && autoMove == false && levelStartLock == false) {

			currentPosition = Input.mousePosition;
			// Accumulates the previous frame's horizontal delta before it is recomputed. The fade
			// check at the end uses this sum.
			deltaToHide += Mathf.Abs(deltaPosition.x);

			deltaPosition = currentPosition - lastPosition;
			lastPosition = currentPosition;
			// Each horizontal pixel of drag turns the parent by 0.2 degrees.
			transform.parent.RotateAround(targetInCenter.position, targetInCenter.up, deltaPosition.x * cameraRotateSpeed);

			if (isLevelFinish == false) {
				// Dragging up lowers the camera: 50 px up moves it 10 units down, clamped to [-9,
				// 40]. At level finish, vertical drag instead zooms the field of view within [15,
				// 55].
				transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y + ((deltaPosition.y / 5.0f) * -1.0f), -9.0f, 40.0f), transform.position.z);
			} else {
				if (deltaPosition.y != 0) {
					Camera.main.fov = Mathf.Clamp(Camera.main.fov - (deltaPosition.y / 10.0f), 15.0f, 55.0f);
				}
			}

			Vector3 targetDir = targetInCenter.position - transform.position;
			transform.rotation = Quaternion.LookRotation(targetDir);
		}

		if (autoMove) {
			UIScript.Get().SetUiLocked(true);

			if (isLevelFinish == true && deltaXIncrementValue < deltaXLevelFinishEndValue) {
				deltaXIncrementValue += 0.01f;
			}
			// The synthetic cursor is read before it advances, so each frame applies the previous
			// frame's step.
			currentPosition = new Vector2(deltaX, deltaY);

			deltaX += deltaXIncrementValue;
			deltaY -= deltaYIncrementValue;

			deltaPosition = currentPosition - lastPosition;
			lastPosition = currentPosition;
			float xRot = deltaPosition.x * cameraRotateSpeed;
			totalAutoMoveAngleX += xRot;

			if (isLevelFinish == false) {
				// With deltaY falling by 1 per frame, the camera sinks 0.2 units per frame but
				// never below originY, undoing the intro raise.
				transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y + ((deltaPosition.y / 5.0f) * 1.0f), originY, 40.0f), transform.position.z);
				Vector3 targetDir = targetInCenter.position - transform.position;
				transform.rotation = Quaternion.LookRotation(targetDir);
			}
			if (isLevelFinish && movingTargetDown == true) {
				transform.LookAt(targetInCenter.transform.position);
			}

			transform.parent.RotateAround(targetInCenter.position, targetInCenter.up, xRot);

			DebugCamera();
			autoMoveTime += (Time.deltaTime/Time.timeScale);

			// The intro ends once the accumulated turn reaches |autoAngleFromX|. It unlocks the
			// UI, enables weapon buttons and lights, and snaps, and scene build index 1 also
			// starts the tutorial animation.
			if (totalAutoMoveAngleX >= Mathf.Abs(autoAngleFromX) && isLevelFinish == false) {
				UIScript.Get().SetUiLocked(false);
				autoMove = false;

				WeaponButtonsManager.Get().isInit = true;
				LevelFinishLightsScript.Get().TurnOnDimmed(1.0f);
				Snap(DetectSnapAngle(transform.parent.localEulerAngles.y));

				if (SceneManager.GetActiveScene().buildIndex == 1) {
					TutorialScript.Get().StartAnimation();
				}
			}
		}

		// Buttons fade out once per drag after more than 0.2 px of horizontal movement.
		// buttonsHidden is cleared again in OnSnapComplete.
		if (mouseClicked == true && buttonsHidden == false && deltaToHide > 0.2f) {
			buttonsHidden = true;
			FadeOut();
		}
		
	}

	public void AddFlyingBall() {
		flyingBallsCounter++;
		FadeOut();

		if (weaponButtonMover != null) {
			weaponButtonMover.RemoveFromScreen(0.1f);
		}
	}

	public int FlyingBallsCount() {
		return flyingBallsCounter;
	}

	private bool IsFlyingBalls() {
		return flyingBallsCounter > 0;
	}

	/// <summary>
	/// The counter is clamped at zero, and buttons fade back in only when no balls remain.
	/// </summary>
	public void RemoveFlyingBall() {
		flyingBallsCounter--;

		if (flyingBallsCounter < 0) {
			flyingBallsCounter = 0;
		}

		if (flyingBallsCounter == 0) {
			FadeIn();
		}
	}

	public void ResetFlyingBallsCounter() {
		flyingBallsCounter = 0;
	}

	public void FadeIn() {
		// Buttons reappear only with no flying balls, weapons left and no press in progress.
		if (IsFlyingBalls() == false && WeaponsManager.Get().IsOutOfWeapons() == false && mouseClicked == false) {
			if (buttons != null) {
				for (int i=0; i<buttons.Length; i++) {
					
					
					if (buttons[i].CanFade()) {
						buttons[i].FadeLinesIn(0.1f, 0f);
						buttons[i].FadeButtonIn(0.1f);
						buttons[i].UpdatePosition();
					}
				}
			}

			if (weaponButtonMover != null) {
				weaponButtonMover.SlideBackToScreen(0.1f);
			}
		}
	}

	public void FadeOut() {
		if (buttons != null) {
			for (int i=0; i<buttons.Length; i++) {
				buttons[i].FadeOut();
			}
		}
	}

	public void Rotate(bool rotateNormal, float time) {
		if (targetInCenter == null) {
			return;
		}

		// Passing a value equal to ROTATE_NORMAL moves the camera 50 units above the target. Any
		// other value returns it to originalPosition. Both paths kill any running move first,
		// except the first move when isRotating is false.
		if (rotateNormal.Equals(ROTATE_NORMAL)) {
			if (isRotating == false) {
				isRotating = true;
				transform.DOMove(new Vector3(targetInCenter.position.x, targetInCenter.position.y+50, targetInCenter.position.z), time).OnComplete(OnRotationComplete).OnUpdate(OnRotationUpdate);
			} else {
				DOTween.Kill(transform);
				transform.DOMove(new Vector3(targetInCenter.position.x, targetInCenter.position.y+50, targetInCenter.position.z), time).OnComplete(OnRotationComplete).OnUpdate(OnRotationUpdate);
			}
		} else {
			DOTween.Kill(transform);
			transform.DOMove(originalPosition, time).OnComplete(OnRotationComplete).OnUpdate(OnRotationUpdate);
		} 
	}

	public void RotateLeftRight(bool rotateLeft, float time) {
		if (targetInCenter == null) {
			return;
		}
		
		// Same scheme sideways: a match with ROTATE_LEFT moves to 50 units on -x of the target,
		// otherwise to 50 on +x.
		if (rotateLeft.Equals(ROTATE_LEFT)) {
			if (isRotating == false) {
				isRotating = true;
				transform.DOMove(new Vector3(targetInCenter.position.x-50, targetInCenter.position.y, targetInCenter.position.z), time).OnComplete(OnRotationComplete).OnUpdate(OnRotationLeftRightUpdate);
			} else {
				DOTween.Kill(transform);
				transform.DOMove(new Vector3(targetInCenter.position.x-50, targetInCenter.position.y, targetInCenter.position.z), time).OnComplete(OnRotationComplete).OnUpdate(OnRotationLeftRightUpdate);
			}
		} else {
			DOTween.Kill(transform);
			transform.DOMove(new Vector3(targetInCenter.position.x+50, targetInCenter.position.y, targetInCenter.position.z), time).OnComplete(OnRotationComplete).OnUpdate(OnRotationLeftRightUpdate);
		} 
	}

	private void OnRotationLeftRightUpdate() {
		if (targetInCenter == null) {
			return;
		}

		Vector3 targetDir = targetInCenter.position - transform.position;
		Quaternion targetLookRotation = Quaternion.LookRotation(targetDir);
		// The camera only re-aims when the look rotation's y component exceeds 0.2, otherwise it
		// keeps its last rotation.
		if (targetLookRotation.y > 0.2f) {
			transform.rotation = targetLookRotation;
		}
	}

	private void OnRotationUpdate() {
		if (targetInCenter == null) {
			return;
		}

		Vector3 targetDir = targetInCenter.position - transform.position;
		Quaternion targetLookRotation = Quaternion.LookRotation(targetDir);

		if (targetLookRotation.y > 0.2f) {
			transform.rotation = targetLookRotation;
		}
	}
	
	private void OnRotationSnapComplete() {
		if (targetInCenter == null) {
			return;
		}

		isSnapping = false;

		transform.LookAt(targetInCenter.position);
		DebugCamera();
	}

	private void OnRotationSnapUpdate() {
		if (targetInCenter == null) {
			return;
		}
		transform.LookAt(targetInCenter.position);
	}

	private void OnRotationComplete() {
		isRotating = false;
		FadeIn();
	}
	
	private void CenterCameraOnTargetInCenter() {
		if (targetInCenter == null) {
			return;
		}

		// With zoomOutFactor 1 the camera sits 20 units back on x and z and 14.5 up from the
		// target.
		transform.position = targetInCenter.position+new Vector3(-20.0f*zoomOutFactor, 14.5f, -20.0f*zoomOutFactor);
		DebugCamera();
	}

	private void DebugCamera() {
	}
	
	/// <summary>
	/// Lazily finds and caches the scene instance. It returns null if none exists.
	/// </summary>
	public static CameraTopDownRotator Get() {
		if (instance == null) {
			instance = FindObjectOfType<CameraTopDownRotator>();
		}
		return instance;
	}

}
