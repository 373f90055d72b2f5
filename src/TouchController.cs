/*
 * Sends each new touch to a clickable object, a draggable object or the camera scroll, and also
 * loads and saves object positions. The CharacterControl and ClickObject arrays and their
 * BoxCollider2D lists are rebuilt by a scene search when AddTouchObject or AddClickObject set a
 * flag, at most once per frame in Update. The first rebuild also recreates saved objects and
 * restores character positions. Each collider list shares its indices with its component array,
 * and that is how a hit collider is mapped back to its component. Save runs when the application
 * is paused.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour {
	public Collider2D background;
	List<Collider2D> characters;
	CharacterControl[] characters_controls;
	List<CharacterControl> active_characters;
	ClickObject[] click_objects;
	List<Collider2D> click_objects_colliders;
	public CameraMovement camera_controller;
	public CharacterControl character_controller;
	bool update_touch_characters, update_click_objects, can_touch;
	bool game_started;
	public bool is_paused = false;
	// Use this for initialization
	void Start () {
		game_started = true;
		active_characters = new List<CharacterControl> ();
		update_touch_characters = true;
		update_click_objects = true;
		CanTouch (true);
	}

	public void CanTouch(bool _val){
		can_touch = _val;
	}

	/// <summary>
	/// The collider argument is ignored; any call just schedules a full rescan on the next Update.
	/// </summary>
	public void AddTouchObject(BoxCollider2D _collider = null){
		update_touch_characters = true;
	}
	
	public void AddClickObject(){
		update_click_objects = true;
	}

	public List<CharacterControl> GetActiveCharacters(){
		return active_characters;
	}

	public int GetTouchObjectsCount(){
		if (characters_controls == null) {
			return 0;
		}
		return characters_controls.Length;
	}

	public List<CharacterControl> GetAllObjects(){
		List<CharacterControl> all_objects = new List<CharacterControl> ();
		// Returns a new list, so callers can add or remove entries without changing
		// characters_controls.
		all_objects.AddRange (characters_controls);
		return all_objects;
	}


	void UpdateClickObjects(){
		click_objects_colliders = new List<Collider2D> ();
		click_objects = FindObjectsOfType<ClickObject> ();
		for (int i = 0; i < click_objects.Length; i++) {
			click_objects_colliders.Add (click_objects [i].GetComponent<BoxCollider2D> ());
		}
	}

	/// <summary>
	/// On the first call only, saved objects are created before the scene search so the search also
	/// finds them, and each found character then gets its stored position.
	/// </summary>
	void UpdateTouchCharacters () {
		if (game_started) {
			LoadAndAddObjects ();
		}
		characters = new List<Collider2D> ();
		characters_controls = FindObjectsOfType<CharacterControl> ();
		for (int i = 0; i < characters_controls.Length; i++) {
			characters.Add(characters_controls[i].GetComponent<BoxCollider2D>());
			if (game_started) {
				LoadData (characters_controls [i]);
			}
		}
		game_started = false;
	}

	void LoadAndAddObjects(){
		int i = 0;
		int j = 0;
		RefreshSavedData ();
		string objects_names_json = CalneNor.SavedData.GetJSON ("object_names");
		ObjectNames obj_names = JsonUtility.FromJson <ObjectNames> (objects_names_json);
		if (obj_names != null) {
			if (obj_names.names.Count > 0) {
				for (i = 0; i < obj_names.names.Count; i++) {
					// names, types and pos are parallel lists. Entry i gives the Resources path
					// types[i]/names[i] and every saved position for that path, so a name stored
					// with three positions creates three instances.
					for (j = 0; j < obj_names.pos[i].positions.Count; j++) {
						Vector2 _pos = obj_names.pos [i].positions [j];
						string _path = obj_names.types [i] + "/" + obj_names.names [i];
						AddObject (_path, _pos);
					}
				} 
			}
		}
	}

	void AddObject(string _path, Vector2 _pos){
		GameObject object_prefab = Resources.Load (_path) as GameObject;
		// A path with no matching prefab in Resources is skipped without error.
		if (object_prefab == null) {
			return;
		}
		GameObject new_object = Instantiate(object_prefab, new Vector3 (_pos.x, _pos.y, object_prefab.transform.position.z), object_prefab.transform.rotation);
		// Instantiate adds a "(Clone)" suffix to the name. Restoring the prefab name matters
		// because LoadData and Save use the object name as the key for saved data.
		new_object.name = object_prefab.name;
		CharacterControl character_control = new_object.GetComponent<CharacterControl> ();
		character_control.SetToSave ();
		character_control.Reset (false);
		character_control.SetInteractive (true);
	}

	void LoadData(CharacterControl _object){
		// Only CHARACTER objects have saved data of their own, and only the first stored position
		// is applied.
		if (_object.type != CharacterControl.object_type.CHARACTER) {
			return;
		}
		string json = CalneNor.SavedData.GetJSON (_object.name);
		ObjectData obj_data = JsonUtility.FromJson <ObjectData> (json);
		if (obj_data != null) {
			if (obj_data.positions != null) {
				if (obj_data.positions.Count > 0) {
					_object.SetSavedPos (obj_data.positions [0]);
				}
			}
		}
	}

	void RefreshSavedData(){
		// When refresh_all_positions is 1, the found flags are set to zero and the object list and
		// per-animal entries are emptied. The flag is then cleared and saved, so the reset happens
		// once.
		if (CalneNor.SavedData.GetInt("refresh_all_positions", 0) == 1) {
			CalneNor.SavedData.SetInt ("Crow_founded", 0);
			CalneNor.SavedData.SetInt ("Bunny_founded", 0);
			CalneNor.SavedData.SetInt ("Mole_founded", 0);
			CalneNor.SavedData.SetInt ("Squirrel_founded", 0);
			CalneNor.SavedData.SetJSON ("object_names", "");
			CalneNor.SavedData.SetJSON ("Cat", "");
			CalneNor.SavedData.SetJSON ("Chicken", "");
			CalneNor.SavedData.SetJSON ("Cow", "");
			CalneNor.SavedData.SetJSON ("Dog", "");
			CalneNor.SavedData.SetJSON ("Duck", "");
			CalneNor.SavedData.SetJSON ("Horse", "");
			CalneNor.SavedData.SetJSON ("Pig", "");
			CalneNor.SavedData.SetJSON ("Sheep", "");
			CalneNor.SavedData.SetInt ("refresh_all_positions", 0);
			CalneNor.SavedData.Save ();
		}
	}

	public void Save(){
		int i;
		ObjectNames obj_names = new ObjectNames ();
		// Each character stores its own position under its name. Any object whose GetIfSave is
		// true is also added to object_names, and an empty list is stored as an empty string.
		for (i = 0; i < characters_controls.Length; i++) {
			if (characters_controls[i].type == CharacterControl.object_type.CHARACTER){
				ObjectData obj_data = new ObjectData ();
				obj_data.AddPos (characters_controls [i],true);
				CalneNor.SavedData.SetJSON (characters_controls [i].name, obj_data.SaveToString ());
			}
			if (characters_controls[i].GetIfSave ()){
				obj_names.AddName (characters_controls [i]);
			}
		}
		if (obj_names != null && obj_names.names != null && obj_names.names.Count > 0) {
			CalneNor.SavedData.SetJSON ("object_names", obj_names.SaveToString ());
		} else {
			CalneNor.SavedData.SetJSON ("object_names", "");
		}
		CalneNor.SavedData.Save ();
	}

	void OnApplicationPause(bool paused) {
		// is_paused makes Save run once per pause and ignores repeated pause calls until a resume
		// arrives.
		if (!is_paused) {
			if (paused) {
				Save ();
				is_paused = true;
			}
		} else {
			if (!paused) {
				is_paused = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (update_touch_characters) {
			UpdateTouchCharacters ();
			update_touch_characters = false;
		}
		if (update_click_objects) {
			UpdateClickObjects ();
			update_click_objects = false;
		}
		// Keeps active_characters equal to the set of objects currently in STATE_DRAGGING, updated
		// in place each frame.
		for (int ch = 0; ch < characters_controls.Length; ch++) {
			if (characters_controls [ch].state == CharacterControl.STATE_DRAGGING) {
				if (!active_characters.Contains (characters_controls[ch])) {
					active_characters.Add (characters_controls [ch]);
				}	
			} else {
				if (active_characters.Contains (characters_controls[ch])) {
					active_characters.Remove (characters_controls [ch]);
				}	
			}
		}
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch (i).phase == TouchPhase.Began) {
					// The touch point is moved to the camera's z and cast along +z, so the ray can
					// hit every 2D collider under the finger.
					Vector3 objPosition = Camera.main.ScreenToWorldPoint (Input.GetTouch (i).position);
					objPosition.z = Camera.main.transform.position.z;
					Ray ray = new Ray(objPosition, new Vector3(0, 0, 10));
					RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(ray);
					bool claimed = false;
					for (int j = 0; j < hits.Length && !claimed; j++) {
						if (hits[j].collider != null) {
							int index = click_objects_colliders.IndexOf (hits [j].collider);
							// While touching is disabled, only click objects whose parent is named
							// "UI" receive the touch; every other hit is skipped by the continue
							// below.
							if (!can_touch && index != -1 &&  click_objects [index].gameObject.transform.parent.name == "UI") {
								Debug.Log ("TouchController. StartTouch");
								click_objects [index].StartTouch (i);
							}
							if (!can_touch) {
								continue;
							}
							// A click object that takes the touch and blocks click-through ends
							// this touch's handling, so nothing under it reacts.
							if (index != -1 && click_objects [index].StartTouch (i) && click_objects [index].prevent_click_trought) {
								claimed = true;
								continue;
							}
							index = characters.IndexOf (hits [j].collider);
							// An object that accepts the touch claims it, which ends the hit loop
							// and prevents a camera scroll for this touch.
							if (index != -1 && characters_controls [index].StartTouch (i)) {
								claimed = true;
							}
						}
					}
					if (!can_touch || claimed) {
						continue;
					}
					// Only a touch that nothing claimed and that hit the background collider
					// starts a camera scroll.
					for (int s = hits.Length - 1; s >= 0; s--) {
						if (hits [s].collider == background) {
							camera_controller.StartScroll(i);
						}
					}
				}
			}
		}
	}
}
