/*
 * Turns each listed object off while locked and on when unlocked, skipping null entries.
 */
using UnityEngine;

public class LockManager : MonoBehaviour {

    public GameObject[] objects_to_disable;

    bool locked;

	// Use this for initialization
	void Start () {
		
	}
	
	void ActivateObjects(bool _val = false) {

		for (int i = 0; i < objects_to_disable.Length; i++) {

            if (objects_to_disable[i] != null)
            {
                objects_to_disable[i].SetActive(_val);
            }
        }
    }

	public void SetLocked(bool _val) {
		locked = _val;
		// Inverted: locking deactivates the objects.
		ActivateObjects (!_val);
	}

	public bool GetLocked() {
		return locked;
	}
}
