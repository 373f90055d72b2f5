/*
 * A shop popup for unlocking areas or cars by purchase or by watching an ad. Show and Hide change
 * the state, and Update waits for animator states before firing triggers. Buying goes through
 * IAPManager with OnBuyFinishes as the callback. A finished ad is detected by checking a shared
 * flag each frame while the popup is open. The ad option appears only when there is a current
 * locked area or a car button to act on.
 */
using UnityEngine;
using TMPro;

public class IAPShopPopUp : MonoBehaviour {

	public const int STATE_DISABLED = 0;
	public const int STATE_HIDE = 1;
	public const int STATE_SHOW = 2;
	public const int STATE_ENABLED = 3;
	public const int STATE_CLICKED = 4;

	public int state;

	public Sprite sprite_buy_ad;
	public Sprite sprite_buy;

	public GameObject unlock_all_cont;
	public GameObject ad_cont;

	public SpriteRenderer table_ren;
	public SpriteRenderer short_table_ren;

	public TouchController touch_controller;

	public IAPLockLocations iap_lock_locations;

	IAPManager iap_manager;

	public TextMeshPro price_text;

	public ClickObject close_btn;
	public ClickObject buy_btn;
	public ClickObject watch_btn;

	public GameObject shop_btn;

	IAPCover locked_location_cover;
	CarButton car_button;

	Animator animator;

	// Use this for initialization
	void Start () {

		iap_manager = IAPManager.iap_manager;

		animator = transform.GetComponentInChildren<Animator>();
		state = STATE_DISABLED;
	}

	public void SetLocation(IAPCover _location) {
		locked_location_cover = _location;
	}

	bool PlayingAnimation(string animation_name) {

		if (animator != null) {

			if (animator.GetCurrentAnimatorStateInfo (0).IsName (animation_name)) {

				return true;
			}
		}

		return false;
	}

	public void OnBuyFinishes(bool _val) {

		if (_val) {
			// BOUGHT!!
			iap_lock_locations.LockAll(false);
			if (car_button != null)
				car_button.car_select.UnloclAll ();

			shop_btn.SetActive(false);

			Hide ();
		}
			
	}

	public void OnAdFinishes(bool _val) {
		// The shared flag is reset first so Update does not run this again next frame; a car
		// button takes priority over the area.
		if (_val) {
			// BOUGHT!!
			CalneNor.AdServices.ad_completed = false;

			if (car_button != null) {
				car_button.ChangeCar (true);
				Hide ();
				return;
			}

			IAPCover location = iap_lock_locations.GetLocation ();
			iap_lock_locations.LockLocation (location, false);

			if (location != null) {

				// An object named Location_IAP_Farm is reported as Farm.
				string location_name = location.gameObject.name.Replace ("Location_IAP_", string.Empty);

				CalneNor.GoogleAnalytics.TrackEvent ("Area Ad Unlock", location_name);
			}
			Hide ();
		}
	}

	public void ShowCarUnlock(CarButton _button) {
		if (state == STATE_DISABLED)
			car_button = _button;
		Show ();
	}

	public void Show() {
		
		if (state == STATE_DISABLED) {

			Debug.Log ("IAPShopPopUp::Show()");

			// GetFullPriceString returns "Buy" until the store's products are loaded.
			price_text.text = iap_manager.GetFullPriceString ();

			touch_controller.CanTouch (false);

			// Shows the full table with the ad section when an ad has something to unlock;
			// otherwise shows the short table without it.
			if (iap_lock_locations.GetLocation () != null || car_button != null) {
				table_ren.enabled = true;
				short_table_ren.enabled = false;
				ad_cont.SetActive (true);
			} else {
				table_ren.enabled = false;
				short_table_ren.enabled = true;
				ad_cont.SetActive (false);
			}

			state = STATE_SHOW;
		}

	}

	public void Hide() {
		
		if (state == STATE_ENABLED) {
			touch_controller.CanTouch (true);
			car_button = null;
			state = STATE_HIDE;
		}
	}
		

	public void Buy() {

		// The click is logged even when the popup is not open and the click is ignored.
		CalneNor.GoogleAnalytics.TrackEvent ("Shop Window", "Unlock All Clicked");

		if (state != STATE_ENABLED)
			return;
		
		// If the product is already owned, the unlock is applied at once with no store request.
		if (!IAPManager.iap_manager.isPurchased (IAPManager.PRODUCT_UNLOCK_ALL)) {
			IAPManager.iap_manager.BuyUnlockAll (this.OnBuyFinishes);
		} else {
			OnBuyFinishes (true);
		}

	}

	public void ShowAd() {

		CalneNor.GoogleAnalytics.TrackEvent ("Shop Window", "Watch Ad Clicked");

		if (state != STATE_ENABLED)
			return;

		if (iap_lock_locations.GetLocation () != null || car_button != null) {
			CalneNor.AdServices.ShowAd ("purchase_branch");
		}

	}

	// Update is called once per frame
	void Update () {

		// The shop button appears once the store is initialized and unlock-all is not owned, and
		// it is hidden once the product is owned.
		if (shop_btn.activeSelf == false && IAPManager.iap_manager.IsInitialized () && IAPManager.iap_manager.isPurchased (IAPManager.PRODUCT_UNLOCK_ALL) == false) {
			shop_btn.SetActive (true);
		}

		if (shop_btn.activeSelf == true && IAPManager.iap_manager.isPurchased (IAPManager.PRODUCT_UNLOCK_ALL) == true) {
			shop_btn.SetActive (false);
		}

		switch (state) {

		case STATE_DISABLED:

			break;

		case STATE_HIDE:

			if (PlayingAnimation ("idle")) {

				animator.SetTrigger ("hide");

				state = STATE_DISABLED;
			}


			break;

		case STATE_SHOW:

			if (PlayingAnimation ("hide")) {

				animator.SetTrigger ("show");

				CalneNor.GoogleAnalytics.TrackEvent ("Shop Window", "Opened");

				state = STATE_ENABLED;
			}

			break;


		case STATE_ENABLED:

			if (CalneNor.AdServices.ad_completed) {
				OnAdFinishes (true);
			}

			break;

		}

	}
}
