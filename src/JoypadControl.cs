/*
 * Turns pointer presses and drags on a UI image into a virtual joystick. The touch point in the
 * image's local space moves a handle, capped at _movementRange, and value holds the direction
 * scaled from 0 to 1. Releasing the pointer clears pressed and recentres the handle. Other code
 * reads pressed and value through the singleton, which is found by a scene search on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ジョイパッドのコントローラ
/// </summary>
public class JoypadControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	private static JoypadControl _joypadControl;
	public static JoypadControl instance
	{
		get
		{
			if (_joypadControl == null)
			{
				_joypadControl = FindObjectOfType<JoypadControl>();
			}

			return _joypadControl;
		}
	}

	void OnDestroy() => _joypadControl = null;

	[SerializeField] private Image _handleImage = null;
	[SerializeField] private float _movementRange = 100f;

	private RectTransform _rectTransform;
	public RectTransform rectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				var baseImage = GetComponent<Image>();
				_rectTransform = baseImage.GetComponent<RectTransform>();
			}

			return _rectTransform;
		}
	}

	public bool pressed { get; set; }
	public Vector3 value { get; set; } = Vector3.zero;
	public Vector3 localPosition
	{
		get => rectTransform.localPosition;
		set => rectTransform.localPosition = value;
	}
	public bool activation
	{
		get => gameObject.activeSelf;
		set => gameObject.SetActive(value);
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 localPoint = Vector2.zero;
		// The call fails only when the screen point cannot be projected onto the rectangle's
		// plane, so a drag that leaves the image still moves the handle.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
		{
			SetHandlePosition(localPoint);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Vector2 localPoint = Vector2.zero;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPoint))
		{
			pressed = true;
			SetHandlePosition(localPoint);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressed = false;
		SetHandlePosition(Vector2.zero);
	}

	/// <summary>
	/// ハンドル画像を動かす
	/// </summary>
	/// <param name="localPoint"></param>
	void SetHandlePosition(Vector2 localPoint)
	{
		var basePoint = Vector2.zero;
		var baseDistance = localPoint - basePoint;

		var newPosition = Vector2.zero;

		// With a range of 100, a touch at (300, 400) is 500 away, so the handle sits at (60, 80)
		// and value is (0.6, 0.8); a touch at (30, 40) gives a value of (0.3, 0.4).
		var distance = baseDistance.magnitude;
		if (distance > _movementRange)
		{
			distance = 1;
			newPosition = baseDistance.normalized * _movementRange;
		}
		else
		{
			distance /= _movementRange;
			newPosition = localPoint;
		}

		// At the centre, the normalized zero vector is zero, so value becomes zero.
		value = baseDistance.normalized * distance;
		_handleImage.rectTransform.localPosition = newPosition;
	}
}
