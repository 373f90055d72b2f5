/*
 * Opens and closes freezer doors through an Animator. A click on its ClickObject toggles them, and
 * they open automatically when a suitable dragged object enters the trigger while the snap point
 * is empty. The state changes only while the animator is in the matching closed or opened
 * animation, so requests during a transition do nothing. While the doors are closed and something
 * sits in the snap point, clicks are blocked from passing through; while they are open, clicks
 * pass through. Closing resets the held object's resource lay time to 0.
 */
using UnityEngine;

public class FreezaDoors : MonoBehaviour {
	public const int STATE_CLOSED = 0;
	public const int STATE_OPEN = 1;
	public int state;
	public SoundManager sound_manager;
	Animator animator;
	bool auto_opened;
	public CharacterControl snap_point;
	ClickObject clicked;
	// Use this for initialization
	void Start () {
		state = STATE_CLOSED;
		animator = GetComponent<Animator> ();
		clicked = GetComponent<ClickObject> ();
	}

	public void OnTriggerEnter2D(Collider2D col){
		if (snap_point.GetCharacterObject () != null) {
			return;
		}
		CharacterControl entered_object = col.gameObject.GetComponent<CharacterControl>();
		if (entered_object == null) {
			return;
		}
		if (entered_object.state != CharacterControl.STATE_DRAGGING) {
			return;
		}
		// Only stackable objects that are not snap points and have a non-negative lay time open
		// the doors. auto_opened is set only for objects holding a frozen resource and for
		// characters.
		if (entered_object.type != CharacterControl.object_type.SNAP_POINT && entered_object.stackable && entered_object.GetResourceLayTime () >=0) {
			if (entered_object.freezed_resource != null || entered_object.type == CharacterControl.object_type.CHARACTER) {
				auto_opened = true;
			}
			OpenDoors ();
		}
	}

	public bool IfAutoOpened(){
		return auto_opened;
	}

	public void OpenDoors(){
		if (PlayingAnimation ("freeza_closed")) {
			animator.SetTrigger ("open");
			state = STATE_OPEN;
			sound_manager.PlaySound (sound_manager.fridge_open);
		}
	}

	public void CloseDoors(){
		if (PlayingAnimation ("freeza_opened")) {
			animator.SetTrigger ("close");
			state = STATE_CLOSED;
			auto_opened = false;
			sound_manager.PlaySound (sound_manager.fridge_close);
			if (snap_point.GetCharacterObject () != null) {
				snap_point.GetCharacterObject ().SetResourceLayTime(0);
			}
		}
	}

	public bool PlayingAnimation(string animation_name) {
		if (animator != null) {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name)) {
				return true;
			}
		}
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		switch (state) {
		case STATE_CLOSED:
			if (!clicked.prevent_click_trought && snap_point.GetCharacterObject () != null) {
				clicked.prevent_click_trought = true;
			}
			break;
		case STATE_OPEN:
			if (clicked.prevent_click_trought) {
				clicked.prevent_click_trought = false;
			}
			break;
		default:
			break;
		}
		if (clicked.state == ClickObject.STATE_CLICKED) {
			if (state == STATE_OPEN) {
				CloseDoors ();
			}
			if (state == STATE_CLOSED) {
				auto_opened = false;
				OpenDoors ();
			}
			// Setting the state back to STATE_ENABLED uses up the click, so it is handled once.
			clicked.state = ClickObject.STATE_ENABLED;
		}
	}
}
