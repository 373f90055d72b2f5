/*
 * Shows, hides and swings an animated table by checking animator states each frame. Show and Hide
 * only set a state; Update waits until the animator is in "hide" or "idle" before firing the
 * matching trigger. While enabled, the table hides itself when the shop popup opens and opens the
 * shop when it is clicked. It also tilts with the camera's scroll delta and settles in a damped
 * swing when scrolling stops.
 */
using UnityEngine;

public class IAPFallingTable : MonoBehaviour {

	public const int STATE_DISABLED = 0;
	public const int STATE_HIDE = 1;
	public const int STATE_SHOW = 2;
	public const int STATE_ENABLED = 3;
	public const int STATE_CLICKED = 4;

	public int state;

	public CameraMovement camera;
	public ClickObject click_table;
	public IAPShopPopUp shop;

	IAPCover locked_location_cover;

	float last_drotation;
	float sin_timer;

	Animator animator;

	// Use this for initialization
	void Start () {

		animator = transform.GetComponentInChildren<Animator>();
		state = STATE_DISABLED;
	}

	bool PlayingAnimation(string animation_name) {

		if (animator != null) {

			if (animator.GetCurrentAnimatorStateInfo (0).IsName (animation_name)) {

				return true;
			}
		}

		return false;
	}

	public void Show() {

		if (shop.state == IAPShopPopUp.STATE_DISABLED) {

			Debug.Log ("IAPFallingTable::Show()");

			state = STATE_SHOW;
		}

	}

	public void SetLocation(IAPCover _location) {
		
	}

	public void Hide() {
		
		state = STATE_HIDE;
	}
		

	public void OnAdFinishes(bool _val) {

		// A finished ad parks the table in STATE_CLICKED, where Update does nothing; otherwise it
		// goes back to the enabled state.
		if (_val) {
			// BOUGHT!!
			state = STATE_CLICKED;

		} else {
			state = STATE_ENABLED;
		}
	}

	// Update is called once per frame
	void Update () {

		switch (state) {

		case STATE_DISABLED:

			if (PlayingAnimation ("hide")) {

				Vector3 rotation = transform.eulerAngles;

				if (rotation.z != 0) {
					rotation.z = 0;
					transform.eulerAngles = rotation;
				}
			}

			break;

		case STATE_HIDE:

			if (PlayingAnimation ("idle")) {
				animator.SetTrigger ("hide");

				state = STATE_DISABLED;
			}
				
			break;

		case STATE_SHOW:

			if (PlayingAnimation ("hide")) {
				
				animator.SetTrigger ("show");

				last_drotation = 0;
				
				state = STATE_ENABLED;
			}

			break;


		case STATE_ENABLED:

			if (shop.state == IAPShopPopUp.STATE_ENABLED) {
				
				Hide ();
			}

			if (click_table.state == ClickObject.STATE_CLICKED) {
				click_table.state = ClickObject.STATE_ENABLED;
				shop.Show ();
				Hide ();
			}

			if (PlayingAnimation ("idle")) {

				Vector3 rotation = transform.eulerAngles;
				float delta_pos = camera.GetCameraDeltaX ();

				if (delta_pos != 0) {
					// The tilt added per frame fades as the tilt grows: 1 degree from level, 0.2
					// at 4 degrees.
					float acc = (5 - Mathf.Abs(last_drotation)) / 5 * 1f;

					if (delta_pos < 0) {
						rotation.z -= acc;
					} else if (delta_pos > 0) {
						rotation.z += acc;
					}

					sin_timer = 0;

					// eulerAngles reports 0 to 360, so 358 is stored as -2.
					if (rotation.z > 180) {
						last_drotation = rotation.z - 360;
					} else
						last_drotation = rotation.z;

				} else {
					

					sin_timer += Time.deltaTime;

					// A damped swing of one cycle per second: starting from 3 degrees, at 0.5 s it
					// is 3 × 0.61 × -1, about -1.8.
					rotation.z = last_drotation * Mathf.Exp (-sin_timer) * Mathf.Cos (2 * Mathf.PI * 1 * sin_timer);
				}

				transform.eulerAngles = rotation;

			}
				
			break;

		case STATE_CLICKED:

			break;


		}

	}
}
