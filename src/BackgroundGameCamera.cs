using UnityEngine;

/// <summary>
/// This script makes the cameras always see the whole game background art
/// <para>by scaling the orthographic size of the camera</para>
/// </summary>
[ExecuteInEditMode]
public class BackgroundGameCamera : MonoBehaviour
{
	/// <summary>
	/// background art reference (assign in inspector)
	/// </summary>
	[SerializeField]
	private SpriteRenderer background;

	/// <summary>
	/// camera reference (assign in inspector or will be taken from the same object script attached to, or can be assigned later from code)
	/// </summary>
	[SerializeField]
	public Camera camera;

	/// <summary>
	/// Last aspect the camera was fitted for; it starts at zero so the first check always fits.
	/// </summary>
	private float cameraAspect;

	/// <summary>
	/// Width and height are derived from orthographicSize, which is half the visible height.
	/// </summary>
	public float CameraWidth
	{
		get { return CameraHeight * camera.aspect; }
		// Setting the width changes the height; e.g. a width of 16 at aspect 2 gives height 8 and
		// orthographicSize 4.
		set { CameraHeight = value / camera.aspect; }
	}

	public float CameraHeight
	{
		get { return camera.orthographicSize * 2; }
		set { camera.orthographicSize = value / 2; }
	}

	private float BackgroundWidth
	{
		get { return background.bounds.size.x; }
	}

	private float BackgroundHeight
	{
		get { return background.bounds.size.y; }
	}

	/// <summary>
	/// Runs in edit mode too because of ExecuteInEditMode.
	/// </summary>
	void Awake()
	{
		Init();
	}

	void Init()
	{
		// Fallback order: the inspector value, then a camera on this object, then the main camera.
		if (camera == null)
		{
			camera = GetComponent<Camera>();
		}
		//try to get main camera
		if (camera == null)
		{
			camera = Camera.main;
		}

		CheckCameraSize();
	}

	/// <summary>
	/// Polled every frame so window or device aspect changes refit the camera.
	/// </summary>
	void Update()
	{
		CheckCameraSize();
	}

	private void CheckCameraSize()
	{
		if (camera == null || background == null)
		{
			Debug.LogWarning("background game camera is missing references");
			return;
		}
		float lastCameraAspect = cameraAspect;
		// Refits only when the aspect changes, not when the background art changes.
		bool isSizeDirty = lastCameraAspect != camera.aspect;
		if (isSizeDirty)
		{
			cameraAspect = camera.aspect;
			SetCameraSize();
		}
	}

	private void SetCameraSize()
	{
		// A zero background height gives an infinite or NaN aspect.
		float backgroundAspect = BackgroundWidth / BackgroundHeight;
		//backgrond is wider than camera
		if (backgroundAspect > cameraAspect)
		{
			CameraWidth = BackgroundWidth;
		}
		//background is taller than camera
		else
		{
			CameraHeight = BackgroundHeight;
		}
	}
}
