/*
 * Lowers the car body in proportion to how many resting objects sit on it, counts stacked objects
 * and hats recursively, and plays a fading bounce whenever that count changes. Each Update first
 * drops entries that are no longer resting. It then recounts, restarts the timer if the count
 * differs from the last frame, and animates. AddObjectOnBody is the only way entries are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarBody : MonoBehaviour {
	float max_down_height = 0.6f;
	int max_objects_num = 10;
	float height_step;
	Vector3 start_pos;
	float timer, ani_time = 5;
	List<CharacterControl> objects_on_body;
	int num_on_body, old_num_on_body, delta_num;

	// Use this for initialization
	void Start () {
		start_pos = transform.localPosition;
		// With 0.6 and 10, each object lowers the body by 0.06, and the drop stops growing at 0.6
		// from the tenth object on.
		height_step = max_down_height/max_objects_num;
		objects_on_body = new List<CharacterControl> ();
	}

	public void AddObjectOnBody(CharacterControl _object){
		if (!objects_on_body.Contains (_object)) {
			objects_on_body.Add (_object);
		}
	}

	/// <summary>
	/// Follows the chain of objects stacked on or worn by _object and adds one per link; the object
	/// itself is already counted by CountObjectsOnBody.
	/// </summary>
	void AddStackedObject(CharacterControl _object){
		if (_object.GetCharacterObject () != null) {
			num_on_body++;
			AddStackedObject(_object.GetCharacterObject ());
		}
		if (_object.GetHatObject () != null) {
			num_on_body++;
			AddStackedObject(_object.GetHatObject ());
		}

	}

	void CountObjectsOnBody(){
		num_on_body = objects_on_body.Count;
		for (int o = 0; o < objects_on_body.Count; o++) {
			AddStackedObject (objects_on_body [o]);

		}
	}

	void AnimateBody(){
		if (timer < ani_time) {
			float result_height = height_step * num_on_body;
			if (result_height > max_down_height) {
				result_height = max_down_height;
			}
			// The bounce is scaled by the change in count, shrinks by e^-t and oscillates once per
			// second. For example, two objects landing give 2 * 0.06 = 0.12 upward at timer 0.
			// With no change in count, a sine term is used instead, which starts from zero.
			float result_bounce = delta_num * height_step * Mathf.Exp(-(timer))* Mathf.Cos(2*Mathf.PI*(timer));
			if (delta_num == 0) {
				result_bounce = -(height_step * Mathf.Exp (-(timer)) * Mathf.Sin (2 * Mathf.PI * (timer)));
			}
			transform.localPosition = new Vector3 (start_pos.x, start_pos.y - result_height + result_bounce, start_pos.z);
			timer += Time.deltaTime;
		}

	}

	public void CheckAndRemoveObjects(){
		int i = 0;
		for (i = 0; i < objects_on_body.Count; i++) {
			if (objects_on_body [i].state != CharacterControl.STATE_RESTING) {
				// Stepping i back after RemoveAt keeps the loop from skipping the element that
				// shifted into index i.
				objects_on_body.RemoveAt (i);
				i--;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		CheckAndRemoveObjects ();
		CountObjectsOnBody ();
		if (old_num_on_body != num_on_body) {
			delta_num = num_on_body - old_num_on_body;
			timer = 0;
			old_num_on_body = num_on_body;
		}
		AnimateBody ();
	}
}
