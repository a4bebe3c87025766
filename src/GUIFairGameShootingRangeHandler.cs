/*
 * Sets up the shooting range and respawns balls. If an object named Camera3D exists, Awake enables
 * its camera and saves the main camera's culling mask. It then flips the Village, Mansion and 3d
 * layer bits and clears only depth. OnDestroy restores the saved mask and solid-colour clearing.
 * Start hides the template ball and schedules a spawn. After a one-second tween, OnRegenerate
 * clones the template under this object at a fixed position and scale.
 */
using UnityEngine;

public class GUIFairGameShootingRangeHandler : MonoBehaviour
{
	public GUIFairGameShootingBallHandler ball;
	/// <summary>
	/// -1 selects every layer; OnDestroy writes this back even when Awake found no Camera3D.
	/// </summary>
	int cullMask=-1;

	Camera cameraHelper;

	void Awake()
	{
		GameObject tmpCameraObj = GameObject.Find("Camera3D");
		if (tmpCameraObj != null)
		{
			cameraHelper = tmpCameraObj.camera;
			if (cameraHelper != null)
				cameraHelper.enabled = true;
			
			cullMask = Camera.mainCamera.cullingMask;
			// XOR flips the bit, so a layer the main camera already hid would be shown again.
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ 1 << LayerMask.NameToLayer("Village");
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ 1 << LayerMask.NameToLayer("Mansion");
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask ^ 1 << LayerMask.NameToLayer("3d");
			Camera.mainCamera.clearFlags = CameraClearFlags.Depth;
		}
	}

	void OnDestroy()
	{
		Camera.mainCamera.clearFlags = CameraClearFlags.SolidColor;
		Camera.mainCamera.cullingMask = cullMask;
		if (cameraHelper != null)
			cameraHelper.enabled = false;
	}

	void Start()
	{
		ball.gameObject.SetActiveRecursively(false);
		ScheduleRegenerate();
	}

	internal void ScheduleRegenerate()
	{
		TweenValue ts = TweenValue.Begin(gameObject, 1, 1);
		ts.from = 0;
		ts.eventReceiver = gameObject;
		ts.callWhenFinished = "OnRegenerate";
	}

	void OnRegenerate()
	{

		GameObject newBall = Instantiate(ball.gameObject) as GameObject;
		newBall.transform.parent = transform;
		newBall.transform.localPosition = new Vector3(0, -40, -422);
		newBall.transform.localScale = new Vector3(24, 24, 24);
		newBall.SetActiveRecursively(true);
	}
}
