/*
 * Lets a child drag farm objects and hands each one to where it is dropped, through a state
 * machine that Update runs every frame. StartTouch claims a finger, Drag follows it, and Drop
 * offers the object in turn to a free snap point, a character, the market, and otherwise starts a
 * fall that ends on the ground or on a car body. Holding links two objects both ways: Hold stores
 * the holder and a Transform to follow at an offset, and the holder keeps the object in its
 * character_object or hat_object slot, which Detach and Release clear again. Trigger enters and
 * exits keep a list of the locations the object overlaps, and the smallest becomes
 * current_location, which decides garden pulls, grilling, market drops and car rides.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything a child moves on the farm: takes a touch, follows the finger, and on release goes to the
/// first drop target that takes it (snap point, character, market, car body) or falls to the ground.
/// </summary>
public class CharacterControl : MonoBehaviour {
	/// <summary>
	/// Values of state. GRABBED follows a holder, RESTING stands still and counts lay time,
	/// DRAGGING follows a finger, FALLING drops to the ground, DETACHABLE is a hose tool left where
	/// it was released, and REMOVE waits remove_frames Updates before dragging.
	/// </summary>
	public const int STATE_GRABBED = 1;
	public const int STATE_ON_RAIL = 2;
	public const int STATE_RESTING = 3;
	public const int STATE_DRAGGING = 4;
	public const int STATE_FALLING = 5;
	public const int STATE_DETACHABLE = 6;
	public const int STATE_REMOVE = 7;

	/// <summary>
	/// CHARACTER objects take hats, faces, stacked objects and food, SNAP_POINT objects can't be
	/// touched and take drops, and FOOD can be eaten or cooked.
	/// </summary>
	public enum object_type {
		CHARACTER,
		FOOD,
		FACE,
		HAT,
		OTHER,
		SNAP_POINT,
		FUEL,
		WATER,
		CUTTING,
	}

	public object_type type;
	public int state = STATE_RESTING;
	/// <summary>
	/// Set only by PickLocation, and null while the object is in no location.
	/// </summary>
	public GameObject current_location;
	/// <summary>
	/// A non-null resource makes Start begin the lay-time count; it is also handed to sewing and
	/// milk factories on a snap drop.
	/// </summary>
	public GameObject resource;
	/// <summary>
	/// The prefab that Freeze puts in this object's place.
	/// </summary>
	public GameObject freezed_resource;
	/// <summary>
	/// Food must be dropped within Config.EAT_DISTANCE of this point to be eaten; the character's
	/// own position is used when it is null.
	/// </summary>
	public Transform mouth;
	public bool on_tree;
	public bool stackable;

	/// <summary>
	/// locked and interactive gate StartTouch, pulled makes the garden pull happen once, grill_on
	/// matters only on the grill object, and landing_effect tells Fall whether to spawn the landing
	/// effect.
	/// </summary>
	bool locked, interactive = true, to_save, pulled, grill_on, cooked, landing_effect;
	int finger_id = -1, remove_frames;
	/// <summary>
	/// -1 means the lay time is not counted; otherwise it is the seconds spent resting.
	/// </summary>
	float fall_speed, resource_lay_time = -1;
	/// <summary>
	/// character_object and hat_object hold what sits on this object; holder is what this object
	/// sits on.
	/// </summary>
	CharacterControl character_object, hat_object, holder;
	Transform follow;
	CarBody car_body;
	Vector3 follow_offset;
	WaterHose hose;
	SpriteRenderer rend;
	List<GameObject> locations = new List<GameObject> ();
	EffectsList effects_list;
	LocationsList locations_list;
	SoundManager sound_manager;

	void Start () {
		GetLists ();
		if (effects_list != null) {
			WaterHose[] hoses = { effects_list.water_hose, effects_list.cutting_wire, effects_list.fuel_pipe, effects_list.paint_pipe };
			foreach (WaterHose h in hoses) {
				// The object is the tool at the end of one of the four hoses, and Drag redraws
				// that hose.
				if (h != null && h.end_object == gameObject) {
					hose = h;
				}
			}
		}
		if (resource != null || freezed_resource != null) {
			resource_lay_time = 0;
		}
	}

	/// <summary>
	/// Returns at once once locations_list is found; while it is null or there is no main camera,
	/// later calls try again, so trigger callbacks that arrive before Start still get the lists.
	/// </summary>
	void GetLists () {
		if (locations_list != null || Camera.main == null) {
			return;
		}
		effects_list = Camera.main.GetComponent<EffectsList> ();
		locations_list = Camera.main.GetComponent<LocationsList> ();
		sound_manager = effects_list != null ? effects_list.sound_manager : null;
	}

	/// <summary>
	/// Returns false when the object refuses the touch, so the caller can try another object.
	/// </summary>
	public bool StartTouch (int _i) {
		if (locked || !interactive || type == object_type.SNAP_POINT || state == STATE_DRAGGING || state == STATE_REMOVE) {
			return false;
		}
		// The finger id is kept because a touch's index can change from one frame to the next.
		finger_id = Input.GetTouch (_i).fingerId;
		// Picking an object off a character or snap point frees that slot.
		Detach ();
		car_body = null;
		on_tree = false;
		state = STATE_DRAGGING;
		// A veggie still in the garden is pulled out first, long enough for Garden to see it.
		if (!pulled && locations_list != null && current_location != null && current_location == locations_list.GARDEN) {
			pulled = true;
			remove_frames = 2;
			state = STATE_REMOVE;
		}
		AudioSource audio = GetComponent<AudioSource> ();
		if (audio != null && audio.clip != null) {
			audio.loop = true;
			audio.Play ();
		}
		return true;
	}

	/// <summary>
	/// With remove_frames at 2, the object stays in REMOVE for two Updates and then starts
	/// dragging.
	/// </summary>
	void Update () {
		if (state == STATE_REMOVE) {
			remove_frames--;
			if (remove_frames <= 0) {
				state = STATE_DRAGGING;
			}
			return;
		}
		if (state == STATE_DRAGGING) {
			Drag ();
			return;
		}
		if (state == STATE_FALLING) {
			Fall ();
		}
		// Grabbed objects, and resting ones riding a car body, ease toward the followed transform
		// plus the offset, keeping their own z.
		if (follow != null) {
			Vector3 target = follow.position + follow_offset;
			target.z = transform.position.z;
			transform.position = Vector3.Lerp (transform.position, target, Config.OBJECT_SNAPING_SPEED_RATE * Time.deltaTime);
		} else if (state == STATE_GRABBED) {
			// What held it is gone.
			StartFall (false);
		}
		if (state == STATE_RESTING && resource_lay_time >= 0) {
			resource_lay_time += Time.deltaTime;
		}
		// Asked every frame only by objects with a frozen form that sit on a snap point whose
		// parent has a Freeza.
		if (holder != null && holder.type == object_type.SNAP_POINT && freezed_resource != null && holder.transform.parent != null) {
			Freeza freeza = holder.transform.parent.GetComponent<Freeza> ();
			if (freeza != null && freeza.CheckFreeze (this)) {
				Freeze ();
			}
		}
		// A food is cooked once, while it rests in the GRILL location and that location's own
		// CharacterControl has the grill turned on.
		if (!cooked && type == object_type.FOOD && state == STATE_RESTING && locations_list != null && current_location != null && current_location == locations_list.GRILL) {
			CharacterControl grill = current_location.GetComponent<CharacterControl> ();
			if (grill != null && grill.grill_on) {
				Cook ();
			}
		}
	}

	/// <summary>
	/// Null once the finger is no longer on the screen, which Drag treats as a release.
	/// </summary>
	Touch? GetTouch () {
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch (i).fingerId == finger_id) {
				return Input.GetTouch (i);
			}
		}
		return null;
	}

	void Drag () {
		Touch? touch = GetTouch ();
		if (touch == null || touch.Value.phase == TouchPhase.Ended || touch.Value.phase == TouchPhase.Canceled) {
			Drop ();
			return;
		}
		Vector3 target = Camera.main.ScreenToWorldPoint (touch.Value.position);
		target.z = transform.position.z;
		// Each frame covers a fraction of the remaining distance: if the rate times deltaTime is
		// 0.2, the object moves a fifth of the way to the finger.
		transform.position = Vector3.Lerp (transform.position, target, Config.CHARACTER_DRAG_SPEED_RATE * Time.deltaTime);
		if (touch.Value.phase == TouchPhase.Moved) {
			Tutorial.has_dragged = true;
		}
		if (hose != null) {
			hose.DrawCurve ();
		}
	}

	void Drop () {
		finger_id = -1;
		StopLoopSound ();
		if (hose != null) {
			// A tool stays where it was left, hanging on its hose.
			state = STATE_DETACHABLE;
			return;
		}
		// The first target that accepts wins, so snap points come before characters and both come
		// before the market.
		if (DropOnSnapPoint () || DropOnCharacter ()) {
			return;
		}
		if (locations_list != null && InLocation (locations_list.MARKET)) {
			Market market = current_location.GetComponentInParent<Market> ();
			market.AddObjectOnScale (this);
			// No holder, only the market transform, so the object keeps the offset it was dropped
			// at on the scale.
			Hold (null, market.transform, transform.position - market.transform.position);
			return;
		}
		if (current_location != null) {
			// Kept so that Fall can put the object on the car when it lands.
			car_body = current_location.GetComponentInParent<CarBody> ();
		}
		StartFall (true);
	}

	bool InLocation (GameObject _location) {
		return current_location != null && current_location == _location;
	}

	/// <summary>
	/// Axis-aligned test on both Collider2D bounds, where touching edges count as overlap.
	/// </summary>
	bool Overlaps (CharacterControl _other) {
		Bounds a = GetComponent<Collider2D> ().bounds;
		Bounds b = _other.GetComponent<Collider2D> ().bounds;
		return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
	}

	/// <summary>
	/// Only snap points with a free slot count. A Bin consumes the object, a refusing fuel factory
	/// or sewing machine sends the search on to the next point, and sewing and milk factories
	/// restart the lay time.
	/// </summary>
	bool DropOnSnapPoint () {
		foreach (CharacterControl point in FindObjectsOfType<CharacterControl> ()) {
			if (point.type != object_type.SNAP_POINT || point.character_object != null || !Overlaps (point)) {
				continue;
			}
			Transform factory = point.transform.parent;
			if (factory != null) {
				Bin bin = factory.GetComponent<Bin> ();
				if (bin != null) {
					if (!bin.StartFactory ()) {
						continue;
					}
					Release ();
					Destroy (gameObject);
					return true;
				}
				FuelFactory fuel_factory = factory.GetComponent<FuelFactory> ();
				if (fuel_factory != null && !fuel_factory.StartFactory ()) {
					continue;
				}
				SewingMashine sewing = factory.GetComponent<SewingMashine> ();
				if (sewing != null) {
					if (!sewing.StartFactory (resource)) {
						continue;
					}
					resource_lay_time = 0;
				}
				MilkFactory milk_factory = factory.GetComponent<MilkFactory> ();
				if (milk_factory != null) {
					milk_factory.StartFactory (resource);
					resource_lay_time = 0;
				}
			}
			point.character_object = this;
			Hold (point, point.transform, Vector3.zero);
			return true;
		}
		return false;
	}

	bool DropOnCharacter () {
		foreach (CharacterControl ch in FindObjectsOfType<CharacterControl> ()) {
			// ch.HeldBy(this) is true when ch already sits somewhere on this object, and linking
			// the two again would make a loop.
			if (ch == this || ch.type != object_type.CHARACTER || (ch.state != STATE_RESTING && ch.state != STATE_GRABBED) || ch.HeldBy (this)) {
				continue;
			}
			if ((type == object_type.HAT || type == object_type.FACE) && ch.hat_object == null && Overlaps (ch)) {
				ch.hat_object = this;
				Hold (ch, ch.transform, transform.position - ch.transform.position);
				Sound (type == object_type.HAT ? sound_manager.hat_put_on : sound_manager.glasses_put_on);
				return true;
			}
			if (stackable && ch.character_object == null && Overlaps (ch)) {
				// Sits on top of the character's sprite.
				float top = ch.GetRenderer ().bounds.max.y - ch.transform.position.y;
				float bottom = transform.position.y - GetRenderer ().bounds.min.y;
				ch.character_object = this;
				Hold (ch, ch.transform, new Vector3 (0, top + bottom, 0));
				Sound (sound_manager.stacks);
				return true;
			}
			Vector3 mouth_pos = ch.mouth != null ? ch.mouth.position : ch.transform.position;
			if (type == object_type.FOOD && Vector2.Distance (transform.position, mouth_pos) < Config.EAT_DISTANCE) {
				Effect (effects_list.eating_effect, mouth_pos);
				Sound (sound_manager.eating);
				Tutorial.has_eaten = true;
				Release ();
				Destroy (gameObject);
				return true;
			}
		}
		return false;
	}

	bool HeldBy (CharacterControl _other) {
		for (CharacterControl h = holder; h != null; h = h.holder) {
			if (h == _other) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The holder is null for the market, and the object then only follows the transform.
	/// </summary>
	void Hold (CharacterControl _holder, Transform _follow, Vector3 _offset) {
		holder = _holder;
		follow = _follow;
		follow_offset = _offset;
		fall_speed = 0;
		state = STATE_GRABBED;
	}

	// Lets go of what holds it.
	void Detach () {
		if (holder != null) {
			if (holder.character_object == this) {
				holder.character_object = null;
			}
			if (holder.hat_object == this) {
				holder.hat_object = null;
			}
		}
		holder = null;
		follow = null;
	}

	// Lets go of everything: what holds it falls free, what it holds falls.
	void Release () {
		// Each held object is Reset, which releases its own load in turn, so a whole stack comes
		// apart.
		Detach ();
		car_body = null;
		if (character_object != null) {
			character_object.Reset (true);
		}
		if (hat_object != null) {
			hat_object.Reset (true);
		}
	}

	void Freeze () {
		Vector3 pos = new Vector3 (transform.position.x, transform.position.y, freezed_resource.transform.position.z);
		GameObject frozen = Instantiate (freezed_resource, pos, freezed_resource.transform.rotation);
		frozen.name = freezed_resource.name;
		CharacterControl frozen_control = frozen.GetComponent<CharacterControl> ();
		// Kept before Release clears holder, so the frozen copy can take the same snap point.
		CharacterControl point = holder;
		Release ();
		point.character_object = frozen_control;
		frozen_control.Hold (point, point.transform, Vector3.zero);
		frozen_control.SetToSave ();
		frozen_control.AddToTouchController ();
		Destroy (gameObject);
	}

	void Cook () {
		cooked = true;
		GetRenderer ().material = effects_list.hot_shader;
		Effect (effects_list.grill_smokes, transform.position);
		Sound (sound_manager.grilling);
		Tutorial.has_cooked = true;
	}

	void StartFall (bool _effect) {
		Detach ();
		fall_speed = 0;
		landing_effect = _effect;
		state = STATE_FALLING;
	}

	/// <summary>
	/// fall_speed is a distance per frame that grows by GRAVITY times deltaTime each frame, and the
	/// ground is looked up again each time.
	/// </summary>
	void Fall () {
		float ground = GetGroundLevel ();
		fall_speed += Config.GRAVITY * Time.deltaTime;
		Vector3 pos = transform.position;
		pos.y -= fall_speed;
		if (pos.y <= ground) {
			pos.y = ground;
			state = STATE_RESTING;
			fall_speed = 0;
			if (landing_effect && effects_list != null) {
				Effect (effects_list.landing_effect, pos);
			}
			if (car_body != null) {
				// Rests on the car body and rides it.
				car_body.AddObjectOnBody (this);
				follow = car_body.transform;
				follow_offset = pos - follow.position;
			}
		}
		transform.position = pos;
	}

	void Effect (GameObject _prefab, Vector3 _pos) {
		if (_prefab != null) {
			Instantiate (_prefab, _pos, _prefab.transform.rotation);
		}
	}

	void Sound (AudioClip _clip) {
		sound_manager.PlayLocalSound (_clip, transform);
	}

	void OnTriggerEnter2D (Collider2D _col) {
		GetLists ();
		// Its own parts, such as a car's own body, are never where it is.
		if (locations_list == null || locations.Contains (_col.gameObject) || _col.transform.IsChildOf (transform)) {
			return;
		}
		// Every public GameObject field of LocationsList counts as a location; the Contains check
		// above keeps duplicates out of the list.
		foreach (System.Reflection.FieldInfo field in typeof (LocationsList).GetFields ()) {
			GameObject location = field.GetValue (locations_list) as GameObject;
			if (location != null && location == _col.gameObject) {
				locations.Add (location);
				PickLocation ();
				return;
			}
		}
		// Any car's body counts as the car-body location.
		if (_col.isTrigger && _col.GetComponentInParent<CarBody> () != null) {
			locations.Add (_col.gameObject);
			PickLocation ();
		}
	}

	void OnTriggerExit2D (Collider2D _col) {
		if (locations.Remove (_col.gameObject)) {
			PickLocation ();
		}
	}

	// The innermost (smallest) of the locations it is in.
	void PickLocation () {
		current_location = null;
		float smallest = float.MaxValue;
		foreach (GameObject location in locations) {
			Vector3 size = location.GetComponent<Collider2D> ().bounds.size;
			if (size.x * size.y < smallest) {
				smallest = size.x * size.y;
				current_location = location;
			}
		}
	}

	public void SetLocked (bool _val) {
		locked = _val;
	}

	public bool GetIfLocked () {
		return locked;
	}

	public void SetInteractive (bool _val) {
		interactive = _val;
	}

	public void SetToSave () {
		to_save = true;
	}

	public bool GetIfSave () {
		return to_save;
	}

	/// <summary>
	/// Frees the object and puts it down at the saved x and y without a fall, keeping its z.
	/// </summary>
	public void SetSavedPos (Vector2 _pos) {
		Release ();
		transform.position = new Vector3 (_pos.x, _pos.y, transform.position.z);
		fall_speed = 0;
		state = STATE_RESTING;
	}

	// Free again with every link cleared: falls from where it is, or rests there.
	public void Reset (bool _fall) {
		Release ();
		finger_id = -1;
		if (_fall) {
			StartFall (false);
		} else {
			fall_speed = 0;
			state = STATE_RESTING;
		}
	}

	public void ResetFalling () {
		fall_speed = 0;
		if (state == STATE_FALLING) {
			state = STATE_RESTING;
		}
	}

	/// <summary>
	/// The 0.01 tolerance keeps an object that is already on the ground from falling again.
	/// </summary>
	public void CheckIfTheresGround (bool _effect) {
		if (state == STATE_RESTING && follow == null && transform.position.y > GetGroundLevel () + 0.01f) {
			StartFall (_effect);
		}
	}

	public void StopLoopSound () {
		AudioSource audio = GetComponent<AudioSource> ();
		if (audio != null && audio.isPlaying) {
			audio.Stop ();
		}
	}

	public void SetSortingLayerForAllChilds (Transform _parent, string _layer) {
		Renderer child_rend = _parent.GetComponent<Renderer> ();
		if (child_rend != null) {
			child_rend.sortingLayerName = _layer;
		}
		foreach (Transform child in _parent) {
			SetSortingLayerForAllChilds (child, _layer);
		}
	}

	public void AddToTouchController () {
		Camera.main.GetComponent<TouchController> ().AddTouchObject ();
	}

	public SpriteRenderer GetRenderer () {
		if (rend == null) {
			rend = GetComponent<SpriteRenderer> ();
		}
		return rend;
	}

	public Transform GetTransform () {
		return transform;
	}

	// Config.GROUND_LEVEL, or the top of the highest solid collider under the object.
	public float GetGroundLevel () {
		float ground = Config.GROUND_LEVEL;
		Vector3 pos = transform.position;
		foreach (Collider2D col in FindObjectsOfType<Collider2D> ()) {
			// Draggable objects and ClickObjects are not ground.
			if (!col.enabled || col.isTrigger || col.GetComponent<CharacterControl> () != null || col.GetComponent<ClickObject> () != null) {
				continue;
			}
			Bounds b = col.bounds;
			// A collider counts when the object's x lies within it and its top is no more than
			// 0.01 above the object; the highest top wins.
			if (pos.x >= b.min.x && pos.x <= b.max.x && b.max.y <= pos.y + 0.01f && b.max.y > ground) {
				ground = b.max.y;
			}
		}
		return ground;
	}

	public float GetResourceLayTime () {
		return resource_lay_time;
	}

	public void SetResourceLayTime (float _time) {
		resource_lay_time = _time;
	}

	public CharacterControl GetCharacterObject () {
		return character_object;
	}

	public CharacterControl GetHatObject () {
		return hat_object;
	}

	public void Remove (float _x, float _y) {
		GetLists ();
		Effect (effects_list.smoke_explode, new Vector3 (_x, _y, transform.position.z));
		Release ();
		// No longer held: the market's scale lets it go.
		state = 0;
		Destroy (gameObject);
	}

	/// <summary>
	/// Food checks this flag on the GRILL location's own component.
	/// </summary>
	public void TurnGrillOnOff () {
		GetLists ();
		grill_on = !grill_on;
		Sound (sound_manager.grill_button);
	}

	/// <summary>
	/// Plants only while the parent Garden's lock manager is unlocked, at the touch's x.
	/// </summary>
	public void PlantHandler (Vector3 _point) {
		Garden garden = GetComponentInParent<Garden> ();
		if (garden != null && !garden.lock_manager.GetLocked ()) {
			garden.GrowAt (_point.x);
		}
	}
}
