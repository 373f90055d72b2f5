/*
 * Locks or unlocks purchasable areas and tracks which one the camera is over. LockLocation sets a
 * cover's flag and walks its whole object tree, passing the flag to each CharacterControl, Tree
 * and LockManager it finds. Each frame Update picks the cover that contains the view's center. It
 * shows the falling table over a locked cover and hides it once the view leaves or the cover is
 * unlocked.
 */
using UnityEngine;

public class IAPLockLocations : MonoBehaviour {

	public Material grayscale_material;

	public IAPCover[] locked_locations;
	
	IAPCover locked_location_cover;

	static public IAPLockLocations iap_lock_locations { get; set; }

	public CameraMovement camera;
	public IAPFallingTable falling_table;

	// Use this for initialization
	void Start () {

		// Stored in a static field so IAPManager can unlock everything when the store finishes
		// initializing.
		iap_lock_locations = this;

		// isPurchased is false until the store has initialized, so areas start locked;
		// IAPManager.OnInitialized unlocks them later if the product is owned.
		if (IAPManager.iap_manager.isPurchased (IAPManager.PRODUCT_UNLOCK_ALL)) {
			
			LockAll (false);

		} else {
			
			LockAll (true);
		}


	}

	public void LockAll(bool _val) {
		for (int i = 0; i < locked_locations.Length; i++) {
			
			LockLocation (locked_locations [i], _val);
		}
	}

	public void LockLocation(IAPCover _location, bool _val) {
		
		_location.Lock (_val);

		LockAllCharacters (_location.gameObject, _val);
	}

	void LockAllCharacters(GameObject _char, bool _val) {

		LockCharacter (_char, _val);

		foreach(Transform child in _char.transform)
		{
			LockAllCharacters (child.gameObject, _val);
		}
	}

	void LockCharacter(GameObject _char, bool _val) {

		CharacterControl character = _char.GetComponent <CharacterControl>();
		Tree tree = _char.GetComponent <Tree>();
		LockManager lock_manager = _char.GetComponent <LockManager>();

		if (character != null) {
			character.SetLocked (_val);
		}

		if (tree != null) {
			tree.SetLocked (_val);
		}

		if (lock_manager != null) {
			lock_manager.SetLocked (_val);
		}

	}

	void ChangeAllMaterialsInObject(GameObject _object) {

		ChangeMaterial (_object);

		foreach(Transform child in _object.transform)
		{
			ChangeAllMaterialsInObject (child.gameObject);
		}
	}

	void ChangeMaterial(GameObject _object) {

		SpriteRenderer ren = _object.GetComponent <SpriteRenderer>();

		if (ren != null) {
			ren.material = grayscale_material;
		}
	}

	public IAPCover GetLocation() {
		return locked_location_cover;
	}

	// Update is called once per frame
	void Update () {

		for (int i = 0; i < locked_locations.Length; i++) {
			// Tests the center of the view, strictly inside the cover's span. If several covers
			// match, the last one in the array wins; if none match, the previous cover is kept.
			if (camera.GetCameraXPos () + camera.GetCameraWidth () / 2 > locked_locations [i].StartPosX ()
			   	&& camera.GetCameraXPos () + camera.GetCameraWidth () / 2 < locked_locations [i].EndtPosX ()) {
				if (locked_location_cover != locked_locations [i])
					locked_location_cover = locked_locations [i];
			}
		}

		if (locked_location_cover == null)
			return;

		if (locked_location_cover.GetIfLocked ()) {

			if (camera.GetCameraXPos () + camera.GetCameraWidth () / 2 > locked_location_cover.StartPosX ()
			    && camera.GetCameraXPos () + camera.GetCameraWidth () / 2 < locked_location_cover.EndtPosX ()) {



				if (falling_table.state == IAPFallingTable.STATE_DISABLED) {
					falling_table.Show ();
				}

			} else {
			
				if (falling_table.state == IAPFallingTable.STATE_ENABLED) {

					falling_table.Hide ();

					// Cleared only when the table was enabled, so GetLocation keeps returning the
					// area until then.
					locked_location_cover = null;
				}
			}

		} else {

			if (falling_table.state == IAPFallingTable.STATE_ENABLED) {

				falling_table.Hide ();

				locked_location_cover = null;
			}
		}


	}
}
