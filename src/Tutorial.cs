/*
 * Shows an animated hand hint once the game has been idle for five seconds. In order, it tries a
 * food-to-character drag while nothing has been eaten, then a food-to-factory drag for a visible
 * factory not yet used, then a camera scroll while nothing has been dragged and the camera is
 * still. The has_* flags are static, so all instances share them, and this class only reads them.
 * Each hint plays a fixed 2.5 second sequence: press, slide, release and removal. The class then
 * waits again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour {
	public const int STATE_DISABLED = 0;
	public const int STATE_WAIT = 1;
	public const int STATE_TYPE_DORVARA = 2;
	public const int STATE_COOK = 3;
	public const int STATE_DRAG = 4;

	public int state;

	public CameraMovement main_camera;
	public TouchController touch_controller;
	public GameObject dorvara_hand;
	public CharacterControl[] factories_points;

	public static bool has_eaten, has_cooked, has_freezed, has_milked, has_fueled, has_sewed, has_dragged;

	float show_dorvara_after = 5f, time_counter;
	float ani_time;
	Transform first_point;
	Transform second_point;

	GameObject tutorial_point;
	Transform tutorial_point_transform;
	Animator tutorial_point_animator;

	bool scroll;
	
	// Use this for initialization
	void Start () {
		state = STATE_WAIT;
	}

	void InitTutorialPoint (Vector3 _point) {
		// Resetting ani_time to 0 makes each hint play the whole timed sequence from the start.
		tutorial_point = Instantiate (dorvara_hand, _point, dorvara_hand.transform.rotation);
		tutorial_point_transform = tutorial_point.transform;
		tutorial_point_animator = tutorial_point.GetComponent<Animator> ();
		ani_time = 0;
	}

	void RemoveTutorialPoint(){
		Destroy (tutorial_point);
		tutorial_point = null;
		tutorial_point_transform = null;
		tutorial_point_animator = null;
		first_point = null;
		second_point = null;
	}

	bool StartTypeDorvara(CharacterControl.object_type _first_type, CharacterControl.object_type _second_type){
		Debug.Log ("StartEatDorvara()");
		// These locals hide the first_point and second_point fields; SetPoints is what stores the
		// fields.
		CharacterControl first_point = GetTypeOnScreen(_first_type);
		CharacterControl second_point = GetTypeOnScreen (_second_type);
		return SetPoints (first_point, second_point);
	}

	bool StartFactoryDorvara(){
		CharacterControl first_point = GetTypeOnScreen(CharacterControl.object_type.FOOD);
		CharacterControl second_point = GetFactory ();
		return SetPoints (first_point, second_point);
	}

	bool StartScroll(){
		// The scroll hint has no target points, so during the slide window the hand stays still
		// and only the camera moves.
		Vector3 first_point = new Vector3(main_camera.GetCameraXPos () + main_camera.GetCameraWidth () / 2 + 5, main_camera.GetCameraYPos () + main_camera.GetCameraHeight () / 2 - 1.5f, 0);
		InitTutorialPoint (first_point);
		scroll = true;
		state = STATE_TYPE_DORVARA;
		return true;
	}

	CharacterControl GetFactory(){
		int i = 0;
		for (i = 0; i < factories_points.Length; i++) {
			CharacterControl known_factoey = factories_points[i];
			if (known_factoey != null) {
				if (main_camera.InCameraBounds (known_factoey.GetTransform ().position.x)) {
					// The first factory inside the camera bounds decides the result: if it needs
					// no hint, null is returned even when another visible factory would need one.
					if (!CheckIfNeedDorvara (known_factoey)) {
						return null;
					}
					return known_factoey;
				}
			}
		}
		return null;
	}

	bool CheckIfNeedDorvara(CharacterControl _fac){
		// Factories are told apart by their parent's name. A name not listed here, or one whose
		// flag is already set, needs no hint.
		string parent_name = _fac.GetTransform ().parent.name;
		Debug.Log (parent_name);
		if (parent_name == "FirePlace" && !has_cooked) {
			return true;
		} else if (parent_name == "Freeza_Cont" && !has_freezed) {
			return true;
		} else if (parent_name == "MilkFactory" && !has_milked) {
			return true;
		} else if (parent_name == "FuelFactory" && !has_fueled) {
			return true;
		} else if (parent_name == "SewingMashine" && !has_sewed) {
			return true;
		}
		return false;
	}

	bool SetPoints(CharacterControl _first, CharacterControl _second){
		if (_first != null && _second != null) {
			first_point = _first.GetTransform ();
			second_point = _second.GetTransform ();
			InitTutorialPoint (first_point.position);
			state = STATE_TYPE_DORVARA;
			return true;
		}
		// Resetting time_counter when either point is missing makes the next attempt wait another
		// five seconds.
		time_counter = 0;
		return false;
	}

	public CharacterControl GetTypeOnScreen(CharacterControl.object_type _type){
		List<CharacterControl> all_objects = touch_controller.GetAllObjects ();
		int i = 0;
		for (i = 0; i < all_objects.Count; i++) {
			CharacterControl obj = all_objects [i];
			
			if (obj != null) {
				if (obj.type == _type) {
					// Only the x position is checked, and the first matching object in list order
					// is returned.
					if (main_camera.InCameraBounds (obj.GetTransform().position.x)) {
						return obj;
					}
				}
			}
		}
		return null;
	}

	// Update is called once per frame
	void Update () {
		switch (state) {
		case STATE_WAIT:
			if (time_counter < show_dorvara_after) {
				time_counter += Time.deltaTime;
			} else {
				
				if (!has_eaten && StartTypeDorvara (CharacterControl.object_type.FOOD, CharacterControl.object_type.CHARACTER)) {
					break;
				} 
				if (StartFactoryDorvara ()) {
					break;
				} 
				if (!has_dragged && main_camera.IfNotMoving ()) {
					StartScroll ();
				}
			}
			break;
		case STATE_TYPE_DORVARA:
			// From 0.5 to 1 s the hand presses down. From 1 to 1.5 s it slides with lerp factor
			// (ani_time-1)*2, so 1.25 s gives 0.5, halfway. From 1.5 to 2.5 s it lifts, and after
			// 2.5 s the hint is removed. A frame landing exactly on 1.5 or 2.5 matches no branch.
			if (ani_time >= 0.5f && ani_time < 1f) {
				tutorial_point_animator.SetBool("down", true);
			} else if (ani_time >= 1f && ani_time <= 1.5f) {
				if (first_point != null && second_point != null) {
					tutorial_point_transform.position = Vector3.Lerp (first_point.position, second_point.position, (ani_time - 1f) * 2f);
				}
				// Clearing the scroll flag makes the camera move start only once, on the first
				// frame inside the slide window.
				if (scroll) {
					main_camera.MoveCameraTo (main_camera.GetCameraXPos () + main_camera.GetCameraWidth () / 2+15, 0.5f);
					scroll = false;
				}
			} else if (ani_time > 1.5f && ani_time < 2.5f) {
				tutorial_point_animator.SetBool("down", false);
			} else if (ani_time > 2.5f) {
				RemoveTutorialPoint ();
				time_counter = 0;
				state = STATE_WAIT;
			}
			ani_time += Time.deltaTime;
			break;
		default:
			break;
		}
	}
}
