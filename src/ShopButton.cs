using UnityEngine;

public class ShopButton : MonoBehaviour {
	bool started = false;
	GameObject this_game_object;
	
	// Use this for initialization
	void Start () {
		started = true;
		this_game_object = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame, so the button turns itself on as soon as the store reports ready;
		// the activeSelf check keeps this to one activation.
		if (IAPManager.iap_manager.IsInitialized () && !this_game_object.activeSelf) {
			this_game_object.SetActive (true);
		}
	}
}
