/*
 * Covers a purchasable area: Lock shows or hides its cover objects and records the flag, and the
 * mask sprite's center and Start-time width give the area's horizontal span.
 */
using UnityEngine;

public class IAPCover : MonoBehaviour {

	public GameObject locked_location;
	public SpriteRenderer cover_mask;

	public GameObject[] cover_game_objects;

	bool locked;

	Transform this_transform;

	float width;

	// Use this for initialization
	void Start () {

		this_transform = cover_mask.gameObject.transform;
		width = cover_mask.bounds.size.x;
		locked_location = gameObject;
	}


	public void Unlock() {

		for (int i = 0; i < cover_game_objects.Length; i++) {
			cover_game_objects [i].SetActive (false);
		}

		locked = false;
	}
			
	public bool GetIfLocked() {
		return locked;
	}

	public void Lock(bool _val) {
		for (int i = 0; i < cover_game_objects.Length; i++) {
			cover_game_objects [i].SetActive (_val);
		}
			
		locked = _val;
	}

	public float StartPosX() {
		// A mask centered at 50 with width 20 spans 40 to 60.
		return this_transform.position.x - width / 2;
	}

	public float EndtPosX() {
		return this_transform.position.x + width / 2;
	}
}
