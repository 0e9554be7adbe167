/*
 * Turns presses and drags on an NGUI widget into steering. OnPress records the touch's angle
 * around the wheel's screen center, and OnDrag adds each change in that angle to wheelAngle,
 * limited to plus or minus wheelAngleMax. The widget is then rotated and the result is published
 * from -1 to 1 in wheelAngleScaledToOne and the static wheelRow. When released, Update turns the
 * wheel back toward zero by up to speedRotateBack degrees each second until isReset is set.
 * Vector2.Angle has no sign, so the side of the center the touch is on decides the direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class rotateSteer : MonoBehaviour
{
	public Camera camera;
	//The max angle degree that the player can rotate the wheel.
	public float wheelAngleMax = 500;
	//How fast the wheel goes back to the normal position.
	public float speedRotateBack = 1000;
	public float wheelAngleScaledToOne;

	private Vector3 wheelCenter;
	private float wheelAngle = 0.0f;
	private float wheelOldAngle;
	private bool isReset;
	private bool isPressed;
	/// <summary>
	/// Static, so other scripts can read the steering without a reference. A negative wheelAngle
	/// gives a positive value.
	/// </summary>
	public static float wheelRow = 0;

	void Start ()
	{
		//We need to calculate the center of the wheel as Unity will not provide that
		//We start with the pivot (witch seems to be center of the sprite).
		wheelCenter = (camera.WorldToScreenPoint (gameObject.transform.position));

		wheelRow = 0;
	}

	void Update ()
	{
		if (!isPressed && !isReset) {
			resetWheel ();
		}
	}

	void OnPress (bool isPressed)
	{
		this.isPressed = isPressed;
		print (wheelCenter + "**********" + UICamera.lastTouchPosition);
		// Stored as the starting angle, so the first drag adds only the change since the press and
		// not the touch's whole angle.
		wheelOldAngle = Vector2.Angle (Vector2.up, new Vector3 (UICamera.lastTouchPosition.x - wheelCenter.x, UICamera.lastTouchPosition.y - wheelCenter.y, 0));
		isReset = false;
	}

	void OnDrag (Vector2 delta)
	{
	
	
		if (isPressed) {
			doSteeringCalculations ();
			doSteeringWidgetRotation ();
			wheelRow = wheelAngleScaledToOne;
		}
	}

	void doSteeringCalculations ()
	{
		float newangle = Vector2.Angle (Vector2.up, new Vector3 (UICamera.lastTouchPosition.x - wheelCenter.x, UICamera.lastTouchPosition.y - wheelCenter.y, 0));

		// Touches within 5 pixels of the center are ignored, since the angle swings sharply there.
		// On the right side, moving from 30 to 40 degrees off up lowers wheelAngle by 10.
		if (Vector2.Distance (new Vector2 (UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y), new Vector2 (wheelCenter.x, wheelCenter.y)) > 5) {

			if (UICamera.lastTouchPosition.x > wheelCenter.x) {
				wheelAngle -= (newangle - wheelOldAngle);
			} else {
				wheelAngle += (newangle - wheelOldAngle);	
			}
		}

		if (wheelAngle > wheelAngleMax) {
			wheelAngle = wheelAngleMax;
		} else if (wheelAngle < -wheelAngleMax) {
			wheelAngle = -wheelAngleMax;
		}

		wheelOldAngle = newangle;
		log ("Wheel Angle: " + wheelAngle);
	}

	void doSteeringWidgetRotation ()
	{
		transform.rotation = Quaternion.Euler (0, 0, wheelAngle);


		if (wheelAngle != 0) {
			// With wheelAngleMax 500, a wheelAngle of -250 gives 0.5.
			wheelAngleScaledToOne = -wheelAngle / wheelAngleMax; 
		} else {
			wheelAngleScaledToOne = 0;
		}

		log ("Wheel Angle Scale To One: " + wheelAngleScaledToOne);

	}

	void resetWheel ()
	{
		if (!Mathf.Approximately (0, wheelAngle)) {
			log ("Resetting wheel angle: " + wheelAngle);

			wheelRow = 0;

			doSteeringWidgetRotation ();

			// At 1000 degrees per second and 60 frames per second, this is about 16.7 degrees per
			// frame. A remaining angle smaller than that snaps to 0, and the next frame takes the
			// else branch, which sets isReset.
			float deltaAngle = speedRotateBack * Time.deltaTime;

			if (Mathf.Abs (deltaAngle) > Mathf.Abs (wheelAngle)) {
				wheelAngle = 0;
				return;
			} else if (wheelAngle > 0) {
				wheelAngle -= deltaAngle;
			} else {
				wheelAngle += deltaAngle;
			}

			wheelRow = wheelAngleScaledToOne;


		} else {
			wheelAngle = 0;
			wheelAngleScaledToOne = 0;
			doSteeringWidgetRotation ();
			isReset = true;
		}
	}

	/// <summary>
	/// isReset is left false, so on the next released frame Update runs resetWheel with wheelAngle
	/// 0, which redraws the widget upright and sets isReset.
	/// </summary>
	public void reset ()
	{
	
		wheelAngleScaledToOne = 0;
		wheelAngle = 0;
		wheelOldAngle = 0;
		isReset = false;
		isPressed = false;
		wheelRow = 0;


		Debug.Log ("reset wheel :" + wheelRow);
	}

	/// <summary>
	/// The body is empty, so the log calls above produce no output.
	/// </summary>
	void log (string info)
	{
	}
}
