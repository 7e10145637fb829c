/*
 * Each late frame, fits this camera's viewport to the screen box between two world-space markers
 * as seen by the source camera. It also sizes the orthographic view to that box's height, and the
 * camera is disabled while the top-left marker is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	private Camera mCam;
	private void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}
	private void LateUpdate()
	{
		if (topLeft == null || bottomRight == null)
		{
			return;
		}
		if (topLeft.gameObject.activeInHierarchy)
		{
			Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Viewport coordinates start at the bottom-left, so y comes from the bottom-right
			// marker. Screen points (100, 500) and (300, 200) on a 1000x1000 screen give the rect
			// (0.1, 0.2, 0.2, 0.3).
			Rect rect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height, (bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
			float size = fullSize * rect.height;
			// The rect and size are assigned only when they change.
			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}
			if (mCam.orthographicSize != size)
			{
				mCam.orthographicSize = size;
			}
			mCam.enabled = true;
		}
		else
		{
			mCam.enabled = false;
		}
	}
}
