using UnityEngine;

/// <summary>
/// Finds the camera that renders the UI canvases.
/// </summary>
public static class CameraUtil {

	public const string UI_CAMERA_NAME = "UI Camera";

	private static Camera uiCamera;

	/// <summary>
	/// The Camera on the active object named "UI Camera", cached until it is destroyed; null if the
	/// scene has none.
	/// </summary>
	public static Camera GetUICamera() {
		if (uiCamera == null) {
			GameObject uiCameraObject = GameObject.Find(UI_CAMERA_NAME);
			if (uiCameraObject != null) {
				uiCamera = uiCameraObject.GetComponent<Camera>();
			}
		}
		return uiCamera;
	}
}
