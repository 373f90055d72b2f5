/*
 * Scrolls an orthographic camera sideways between Config.BOUNDS_LEFT and a right edge 328 units
 * past it. Input comes from a touch drag with inertia, from fixed steps in MoveCamera, or from a
 * timed pan in MoveCameraTo. Update runs STATE_REGULAR for touch and decaying inertia, and
 * STATE_MOVING_TO to interpolate toward a target. Every path that moves the view also moves each
 * background layer. Other scripts read the view's left edge, its width, the per-frame delta, the
 * moving flag and the idle timer.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	public const int STATE_REGULAR = 1;
	public const int STATE_MOVING_TO = 2;

	public int state;
	public bool moving;

	private float min_scroll_speed = 0.1f;
	private float scrolling_decrease = 0.9f;
	private float ani_time = 0.5f;

	/// <summary>
	/// Scroll per frame in world units; a positive value moves the view left because Update
	/// translates by its negation.
	/// </summary>
	private float camera_scroll_x;
	private float camera_offset;

	/// <summary>
	/// Index into Input touches that drives scrolling; -1 means no touch is tracked.
	/// </summary>
	private int touch_index = -1;
	private bool scrolling;

	public BackgroundLayer[] backgrounds;

	public float second_bg_speed;
	public float third_bg_speed;

	public GameObject egg;

	private Vector3 background_start_pos;

	private Vector3 background_2_start_pos;
	private Vector3 background_3_start_pos;

	private Vector3 sky_start_pos;

	public Camera camera;

	Vector3 start_position;
	Vector3 end_position;

	float timer;

	Transform this_transform;
	Transform camera_transform;

	float camera_width;
	float camera_height;

	float no_move_timer;

	// Use this for initialization
	void Start () {
		this_transform = transform;
		camera_transform = camera.transform;
		state = STATE_REGULAR;
		// Visible size in world units: orthographicSize 5 at aspect 16:9 gives height 10 and width
		// about 17.78.
		camera_width = camera.orthographicSize * 2 * camera.aspect;
		camera_height = camera.orthographicSize * 2;

		// Opens with a two-second pan 20 units to the right, ignored if the target is outside the
		// Config bounds.
		MoveCameraTo(camera_transform.position.x + 20, 2f);
	}

	public void StartScroll(int _index) {
		touch_index = _index;

		// A new touch cancels a running pan so the drag takes over at once.
		if (state == STATE_MOVING_TO) {
			state = STATE_REGULAR;
			moving = false;
		}
	}
		
	public void MoveCameraTo(float x_pos, float _ani_time = 0.5f) {

		no_move_timer = 0;

		// Out-of-range targets are dropped, but the idle timer above has already been reset.
		if (x_pos > Config.BOUNDS_RIGHT || x_pos < Config.BOUNDS_LEFT) {
			return;
		}

		start_position = this_transform.position;
		end_position = new Vector3 (x_pos, this_transform.position.y, this_transform.position.z);
		timer = 0;

		ani_time = _ani_time;

		state = STATE_MOVING_TO;
	}

	public float GetCameraWidth() {
		return camera_width;
	}

	public float GetCameraHeight() {
		return camera_height;
	}

	public float GetCameraXPos() {
		return camera_transform.position.x - camera_width / 2;
	}

	public float GetCameraYPos() {
		return camera_transform.position.y;
	}

	public float GetCameraDeltaX() {
		return camera_scroll_x;
	}

	public void MoveCamera(string _side, float _rate = 1f) {

		// Any side other than "right" or "left" keeps the sign of _rate.
		float move_x = 0.4f * _rate;

		if (_side == "right") {
			move_x = Mathf.Abs (move_x);
		} else if (_side == "left") {
			move_x = Mathf.Abs (move_x) * -1;
		}

		float left_margin = Config.BOUNDS_LEFT;
		float right_margin = 328;

		float left_bound = camera_transform.position.x - camera_width / 2;
		float next_left_bound = left_bound + move_x;

		// With margin 0, width 17.78, left edge 0.2 and a step of -0.4, the next edge is -0.2, so
		// the step is zeroed and the center snaps to 8.89.
		if (next_left_bound <= left_margin && move_x < 0) {
			move_x = 0;
			camera_transform.position = new Vector3 (left_margin + camera_width / 2, camera_transform.position.y, camera_transform.position.z);
		}

		if (next_left_bound + camera_width >= left_margin + right_margin && move_x > 0) {
			move_x = 0;
			camera_transform.position = new Vector3 ((left_margin + right_margin) - camera_width / 2, camera_transform.position.y, camera_transform.position.z);
		}
			
		if (move_x != 0) {
			moving = true;
			no_move_timer = 0;
		} else
			moving = false;

		this_transform.Translate (move_x, 0, 0);

		MoveBackgroundsLayers ();
	}

	void MoveBackgroundsLayers() {

		for (int i = 0; i < backgrounds.Length; i++) {

			if (backgrounds [i] != null) {
				backgrounds [i].MoveLayer ();
			}


		}



	}

	public bool InCameraBounds(float _pos_x) {

		if (_pos_x > GetCameraXPos () && _pos_x < GetCameraXPos () + camera_width) {
			return true;
		}

		return false;
	}

	public bool IfNotMoving() {

		// True once more than 30 seconds of Update time have passed since a drag, step or pan
		// reset the timer.
		if (no_move_timer > 30) {
			return true;
		}

		return false;
	}

	public void Update () {

		float left_margin = Config.BOUNDS_LEFT;
		float right_margin = 328;

		float left_bound = camera_transform.position.x - camera_width / 2;

		no_move_timer += Time.deltaTime;

		switch (state) {

			case STATE_REGULAR:

				if ((Input.touchCount > 0 && touch_index < Input.touchCount && touch_index >= 0)) {

					if (Input.GetTouch (touch_index).phase == TouchPhase.Began) {
						scrolling = true;
					}

					if (Input.GetTouch (touch_index).phase == TouchPhase.Moved) {
						// Converts pixels to world units: at width 17.78 on a 1920-pixel screen, a
						// 100-pixel swipe scrolls about 0.93 units.
						camera_scroll_x = Input.GetTouch (touch_index).deltaPosition.x * (camera_width / Screen.width);

						no_move_timer = 0;

					}

					if (Input.GetTouch (touch_index).phase == TouchPhase.Stationary) {
						camera_scroll_x = 0;
					}

					if (Input.GetTouch (touch_index).phase == TouchPhase.Ended || Input.GetTouch (touch_index).phase == TouchPhase.Canceled) {
						scrolling = false;
						touch_index = -1;
					}
				}

				// With no finger down the delta shrinks by 0.9 each frame, so 0.93 drops below 0.1
				// after about 22 frames and is then zeroed.
				if (!scrolling) {
					if (camera_scroll_x > min_scroll_speed || camera_scroll_x < -min_scroll_speed) {
						camera_scroll_x *= scrolling_decrease;
					} else
						camera_scroll_x = 0;
				}

				float final_left_bound = left_bound - camera_scroll_x;

				if (final_left_bound <= left_margin && camera_scroll_x > 0) {
					camera_scroll_x = 0;
					camera_transform.position = new Vector3 (left_margin + camera_width / 2, camera_transform.position.y, camera_transform.position.z);
				}


				if (final_left_bound + camera_width >= left_margin + right_margin && camera_scroll_x < 0) {
					camera_scroll_x = 0;
					camera_transform.position = new Vector3 ((left_margin + right_margin) - camera_width / 2, camera_transform.position.y, camera_transform.position.z);
				}



				if(camera_scroll_x != 0)
					moving = true;
				else
					moving = false;

				this_transform.Translate (-camera_scroll_x, 0, 0);

				MoveBackgroundsLayers ();

				break;

			case STATE_MOVING_TO:

				if (timer < ani_time) {
					this_transform.position = Vector3.Lerp (start_position, end_position, timer / ani_time);
					MoveBackgroundsLayers ();

					moving = true;

				} else {
					state = STATE_REGULAR;
					moving = false;
				}



				float t = Time.deltaTime;

				if (timer >= ani_time * 0.8f) {
					// Over the last 20% of ani_time the timer step shrinks linearly to ease the
					// pan out, with a floor of 10% of deltaTime; at ani_time 2 and timer 1.8 the
					// step is half a frame.
					t = Time.deltaTime - ((timer - ani_time * 0.8f) / (ani_time * 0.2f)) * Time.deltaTime;

					if (t < Time.deltaTime * 0.1f) {
						t = Time.deltaTime * 0.1f;
					}

				}

				timer += t;

				break;


		}


	}

}
