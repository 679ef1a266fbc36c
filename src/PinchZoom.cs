using UnityEngine;
using UnityEngine.UI;

public class PinchZoom : MonoBehaviour
{
	public float screenScale;
	public ScrollRect scrollRect;
	private RectTransform rect;

	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	public float minZoom = 1f;
	public float maxZoom = 7f;

	void Awake()
	{
		screenScale = Screen.width;
		rect = GetComponent<RectTransform>();
	}

	void Update()
	{
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Scrolling is off while pinching, so drag and zoom do not both move the content.
			scrollRect.enabled = false;

			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			// Position is taken unscaled before the scale changes and rescaled after, so the
			// content keeps its place relative to the anchor.
			Vector2 pos = rect.anchoredPosition / transform.localScale.x;
			// Fingers moving apart make the diff negative and scale up. Dividing by screen width
			// keeps the speed independent of resolution: 108 px closer on a 1080 px screen at
			// speed 0.5 lowers the scale by 0.05.
			transform.localScale -= Vector3.one * deltaMagnitudeDiff * orthoZoomSpeed / screenScale;

			if (transform.localScale.x > maxZoom)
			{
				transform.localScale = Vector3.one * maxZoom;
			}
			else if (transform.localScale.x < minZoom)
			{
				transform.localScale = Vector3.one * minZoom;
			}

			rect.anchoredPosition = pos * transform.localScale.x;
		}
		else
		{
			scrollRect.enabled = true;
		}
	}
}
