using UnityEngine;

/// <summary>
/// Base of the player vehicle: its speed (z forward, x lateral), turning limits and the on-screen
/// steering buttons.
/// </summary>
public class BaseController : MonoBehaviour {
	public Vector3 speed;
	public float xSpeed = 5f;
	public float maxAngle = 20f;
	public float rotationSpeed = 5f;

	protected GamePlay gameplay;

	private RectTransform leftButton;
	private RectTransform rightButton;

	protected void Init() {
		gameplay = FindObjectOfType<GamePlay>();

		leftButton = GameObject.Find("LeftButton").GetComponent<RectTransform>();
		rightButton = GameObject.Find("RightButton").GetComponent<RectTransform>();
	}

	/// <summary>
	/// The buttons show only with on-screen control. Then a touch held on one of them sets the
	/// lateral speed, and no touch sets it back to 0. Tilt control leaves speed alone.
	/// </summary>
	protected void CheckGUIButtons(bool onScreen) {
		leftButton.gameObject.SetActive(onScreen);
		rightButton.gameObject.SetActive(onScreen);

		if (!onScreen) {
			return;
		}

		float x = 0;
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Ended) {
				continue;
			}

			if (RectTransformUtility.RectangleContainsScreenPoint(leftButton, touch.position)) {
				x = -xSpeed;
			} else if (RectTransformUtility.RectangleContainsScreenPoint(rightButton, touch.position)) {
				x = xSpeed;
			}
		}
		speed = new Vector3(x, speed.y, speed.z);
	}
}
