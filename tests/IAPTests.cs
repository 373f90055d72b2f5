/*
 * Builds a farm scene with two locked locations, a falling table, a shop popup and three car
 * buttons, then plays shop, ad and purchase paths through the game's scripts and checks what each
 * unlocks. FreshStore clears the static store references and declines purchases so each test
 * starts like a new process; Build wires every reference, and Begin runs the scene until the
 * camera reaches the first location and the purchase_branch ad can show. Each test calls
 * Engine.Reset before Begin or Build, and BuyGranted turns granting on only for its one Buy press.
 * One test restarts over the same persistent data to check what was saved.
 */
using System;
using System.Linq;
using System.Reflection;
using CalneNor;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The shop, locked locations and cars on the billing stand-in, driven through the game's scripts.
public class IAPTests
{
	/// <summary>
	/// Filled by Build; covers, animals and lock_managers share indexes, entry 0 being the location
	/// at x 20 and entry 1 the one at x 60.
	/// </summary>
	Camera cam;
	IAPCover[] covers;
	CharacterControl[] animals;
	LockManager[] lock_managers;
	IAPFallingTable table;
	IAPShopPopUp popup;
	CarSelect cars;
	CarButton[] buttons;

	/// <summary>
	/// Each frame also sleeps a millisecond, so real time passes alongside game time; after 2000
	/// frames the closing assert fails rather than looping forever.
	/// </summary>
	static void RunUntil(Func<bool> _done, float _dt = 1f / 60f)
	{
		for (int i = 0; i < 2000 && !_done(); i++) { Engine.Step(_dt); System.Threading.Thread.Sleep(1); }
		Assert.True(_done());
	}

	static GameObject Make(string _name, float _x = 0, float _y = 0, GameObject _parent = null)
	{
		var go = new GameObject(_name);
		// Parent first, then a world position, so (_x, _y) holds whatever the parent's transform.
		if (_parent != null) go.transform.parent = _parent.transform;
		go.transform.position = new Vector3(_x, _y, 0);
		return go;
	}

	// "hide" until the trigger "show" brings "idle"; "hide" goes back.
	static void Anim(GameObject _parent)
	{
		var c = new RuntimeAnimatorController();
		c.AddState("hide", 1, true);
		c.AddState("idle", 1, true);
		c.AddTransition("hide", "idle", "show");
		c.AddTransition("idle", "hide", "hide");
		// The Animator sits on a child named anim, not on _parent itself.
		Make("anim", 0, 0, _parent).AddComponent<Animator>().runtimeAnimatorController = c;
	}

	// A fresh process: the store's static references empty, the store unpaid.
	static void FreshStore()
	{
		// Nulls the two private static fields on both classes by reflection; if either field is
		// missing, GetField returns null and SetValue throws, failing the test at once.
		foreach (var t in new[] { typeof(IAPManager), typeof(PurchaseHandler) })
			foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
				t.GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// With grant_purchases false buys are declined, so only BuyGranted's press is paid.
		UnityPurchasing.grant_purchases = false;
	}

	// Camera (easing from x 0 to 20 at start), two locked locations at x 20 and 60 with an animal and a
	// lock manager each, the falling table, the shop popup and three cars, Car0 preselected.
	internal void Build()
	{
		FreshStore();
		cam = Make("Main Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		Engine.SetMainCamera(cam);
		var touch = cam.gameObject.AddComponent<TouchController>();
		var move = cam.gameObject.AddComponent<CameraMovement>();
		move.camera = cam;
		move.backgrounds = new BackgroundLayer[0];
		// Touch router, camera mover, effects and sounds all live on the camera object; the router
		// hands drags on the 400-wide background to the mover.
		touch.camera_controller = move;
		var bg = Make("Background").AddComponent<BoxCollider2D>();
		bg.size = new Vector2(400, 40);
		touch.background = bg;
		var fx = cam.gameObject.AddComponent<EffectsList>();
		fx.car_appear_smokes = Engine.MakePrefab(new GameObject("Smoke"));
		var sound = cam.gameObject.AddComponent<SoundManager>();
		sound.magic_explotion = Engine.Clip("magic", 1);
		var ads = new GameObject("AdServices").AddComponent<AdServices>();
		ads.collect_url = "http://127.0.0.1:9/collect";
		new GameObject("IAPManager").AddComponent<IAPManager>();

		var locks = Make("IAPLockLocations").AddComponent<IAPLockLocations>();
		// Each location gets a mask, a cover, an Animal and a LockManager with a Gate, all
		// children of the cover, so GetComponentInChildren below finds one of each per location in
		// cover order.
		covers = new[] { 20f, 60f }.Select(x => {
			var cover = Make("Location_IAP_" + x, x).AddComponent<IAPCover>();
			cover.cover_mask = Make("mask", x, 0, cover.gameObject).AddComponent<SpriteRenderer>();
			cover.cover_mask.sprite = Engine.BlankSprite(30, 10);
			cover.cover_game_objects = new[] { Make("cover", x, 0, cover.gameObject) };
			Make("Animal", x, 0, cover.gameObject).AddComponent<CharacterControl>();
			var lm = Make("LockManager", x, 0, cover.gameObject).AddComponent<LockManager>();
			lm.objects_to_disable = new[] { Make("Gate", x, 0, lm.gameObject) };
			return cover;
		}).ToArray();
		animals = covers.Select(c => c.GetComponentInChildren<CharacterControl>()).ToArray();
		lock_managers = covers.Select(c => c.GetComponentInChildren<LockManager>()).ToArray();
		locks.locked_locations = covers;
		locks.camera = move;

		// The popup stands at x 20, the first location; shop_btn starts hidden, and the first test
		// expects it shown while the locations are locked.
		popup = Make("ShopPopUp", 20).AddComponent<IAPShopPopUp>();
		Anim(popup.gameObject);
		popup.price_text = Make("Price", 20, 0, popup.gameObject).AddComponent<TextMeshPro>();
		popup.table_ren = Make("Table", 20, 0, popup.gameObject).AddComponent<SpriteRenderer>();
		popup.short_table_ren = Make("ShortTable", 20, 0, popup.gameObject).AddComponent<SpriteRenderer>();
		popup.ad_cont = Make("AdCont", 20, 0, popup.gameObject);
		popup.unlock_all_cont = Make("UnlockAllCont", 20, 0, popup.gameObject);
		popup.touch_controller = touch;
		popup.iap_lock_locations = locks;
		popup.shop_btn = Make("ShopButton");
		popup.shop_btn.SetActive(false);

		table = Make("FallingTable", 20, 2).AddComponent<IAPFallingTable>();
		Anim(table.gameObject);
		// The 2 by 2 collider gives Tap something to hit; the table's ClickObject reports the tap.
		table.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		table.click_table = table.gameObject.AddComponent<ClickObject>();
		table.camera = move;
		table.shop = popup;
		locks.falling_table = table;

		cars = Make("CarSelect").AddComponent<CarSelect>();
		cars.touch_controller = touch;
		cars.shop_pop_up = popup;
		cars.effect_list = fx;
		cars.sound_manager = sound;
		cars.audio_source = cars.gameObject.AddComponent<AudioSource>();
		// Three buttons, each with its own car at (0, -4) of type OTHER, an ad icon and an Image;
		// Car0 starts as current car and active button.
		buttons = Enumerable.Range(0, 3).Select(i => {
			var b = Make("CarButton" + i).AddComponent<CarButton>();
			b.Car = Make("Car" + i, 0, -4);
			b.Car.AddComponent<CharacterControl>().type = CharacterControl.object_type.OTHER;
			b.car_select = cars;
			b.ad_icon = Make("AdIcon", 0, 0, b.gameObject);
			b.image = b.gameObject.AddComponent<Image>();
			return b;
		}).ToArray();
		cars.car_buttons = buttons;
		cars.current_car = buttons[0].Car;
		cars.active_button = buttons[0];
	}

	// Starts the scene and waits until the camera is at the first location and the ads are loaded.
	void Begin()
	{
		Build();
		// 150 frames let the opening camera pan finish before waiting on the ad.
		Engine.Run(150);
		RunUntil(() => AdServices.CanShowAd("purchase_branch"));
	}

	void Tap(GameObject _obj)
	{
		// Press and release on consecutive frames, then five frames for the scripts to react.
		Vector3 p = Engine.WorldToScreen(_obj.transform.position);
		Engine.TouchBegin(p.x, p.y);
		Engine.Step();
		Engine.TouchEnd();
		Engine.Run(5);
	}

	void OpenFromCar(int _car)
	{
		// Pressing a locked car's button opens the shop popup with the ad option shown.
		Engine.Press(buttons[_car].gameObject, "TryToUnlockCar");
		Engine.Run(3);
		Assert.Equal(IAPShopPopUp.STATE_ENABLED, popup.state);
		Assert.True(popup.ad_cont.activeSelf);
	}

	void BuyGranted(int _car)
	{
		OpenFromCar(_car);
		UnityPurchasing.grant_purchases = true;
		// finally puts grant_purchases back even if the press throws, so nothing later in the test
		// is granted by accident.
		try { Engine.Press(popup.gameObject, "Buy"); Engine.Run(3); }
		finally { UnityPurchasing.grant_purchases = false; }
	}

	void AssertLocked(int _location, bool _locked)
	{
		// A location counts as locked only when the cover, its cover object, the animal and the
		// lock manager all say so and the gate is hidden; unlocking flips all five.
		Assert.Equal(_locked, covers[_location].GetIfLocked());
		Assert.Equal(_locked, covers[_location].cover_game_objects[0].activeSelf);
		Assert.Equal(_locked, animals[_location].GetIfLocked());
		Assert.Equal(_locked, lock_managers[_location].GetLocked());
		Assert.Equal(!_locked, lock_managers[_location].objects_to_disable[0].activeSelf);
	}

	[Fact]
	public void LockedLocationShowsTableAndPopupWithPriceAndBuyEndsUnpaid()
	{
		Engine.Reset();
		Begin();
		AssertLocked(0, true);
		AssertLocked(1, true);
		Assert.True(popup.shop_btn.activeSelf);
		Assert.Equal(IAPFallingTable.STATE_ENABLED, table.state);

		Tap(table.gameObject);
		Assert.Equal(IAPShopPopUp.STATE_ENABLED, popup.state);
		Assert.Equal(ClickObject.STATE_ENABLED, table.click_table.state);
		// The expected price uses the running culture's format of the decimal 0.99, followed by
		// USD.
		Assert.Equal(0.99m.ToString() + "USD", popup.price_text.text);
		Assert.True(popup.ad_cont.activeSelf);

		// With purchases declined the buy is only logged: the product stays unbought, the popup
		// open and both locations locked.
		Engine.Press(popup.gameObject, "Buy");
		Engine.Run(3);
		Assert.Contains("Purchasing product asychronously: '" + IAPManager.PRODUCT_UNLOCK_ALL + "'", Engine.logs);
		Assert.False(IAPManager.iap_manager.isPurchased(IAPManager.PRODUCT_UNLOCK_ALL));
		Assert.Equal(IAPShopPopUp.STATE_ENABLED, popup.state);
		AssertLocked(0, true);
		AssertLocked(1, true);
		Assert.True(popup.shop_btn.activeSelf);
	}

	[Fact]
	public void GrantedPurchaseUnlocksEveryLocationAndCar()
	{
		Engine.Reset();
		Begin();
		// A granted buy from car 1 unlocks everything: Car0 stays the active car, the others
		// become unlocked, the ad icon and shop button hide and the popup closes.
		BuyGranted(1);
		Assert.True(IAPManager.iap_manager.isPurchased(IAPManager.PRODUCT_UNLOCK_ALL));
		AssertLocked(0, false);
		AssertLocked(1, false);
		Assert.Equal(new[] { CarButton.STATE_ACTIVE, CarButton.STATE_UNLOCKED, CarButton.STATE_UNLOCKED }, buttons.Select(b => b.state));
		Assert.False(buttons[1].ad_icon.activeSelf);
		Assert.False(popup.shop_btn.activeSelf);
		Assert.NotEqual(IAPShopPopUp.STATE_ENABLED, popup.state);
	}

	[Fact]
	public void AdInPopupUnlocksTheLocationAtTheCamera()
	{
		Engine.Reset();
		Begin();
		Tap(table.gameObject);
		// The ad starts at once; when it completes, only location 0, where the camera stands,
		// opens.
		Engine.Press(popup.gameObject, "ShowAd");
		Assert.Equal(AdServices.AD_SERVICES_STATE.SHOWING_AD, AdServices.state);
		RunUntil(() => !covers[0].GetIfLocked());
		AssertLocked(0, false);
		AssertLocked(1, true);
		Assert.NotEqual(IAPShopPopUp.STATE_ENABLED, popup.state);
	}

	[Fact]
	public void LockedCarOpensPopupAndCompletedAdActivatesIt()
	{
		Engine.Reset();
		Begin();
		// At x -40 the camera is away from both locations, and the falling table goes disabled.
		cam.GetComponent<CameraMovement>().MoveCameraTo(-40);
		Engine.Run(60);
		Assert.Equal(IAPFallingTable.STATE_DISABLED, table.state);
		Assert.Equal(CarButton.STATE_LOCKED, buttons[2].state);
		OpenFromCar(2);
		Engine.Press(popup.gameObject, "ShowAd");
		// The completed ad makes car 2 current and active; Car0 is hidden and goes back to locked,
		// with smoke and the magic sound, while both locations stay locked.
		RunUntil(() => buttons[2].state == CarButton.STATE_ACTIVE);
		Assert.True(buttons[2].Car.activeSelf);
		Assert.False(buttons[0].Car.activeSelf);
		Assert.Equal(CarButton.STATE_LOCKED, buttons[0].state);
		Assert.Same(buttons[2].Car, cars.current_car);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		Assert.Contains("magic", Engine.sounds);
		AssertLocked(0, true);
		AssertLocked(1, true);
	}

	// Each car with a body on top, as CarButton's cars have: a trigger with a CarBody and a floor to rest on.
	[Fact]
	public void ChosenCarCarriesWhatIsPutOnItsBodyAndRestsOnTheGround()
	{
		Engine.Reset();
		Build();
		cam.gameObject.AddComponent<LocationsList>();
		foreach (var b in buttons)
		{
			b.Car.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
			var body = Make("Body", 0, -3, b.Car);
			body.AddComponent<BoxCollider2D>().isTrigger = true;
			body.GetComponent<BoxCollider2D>().size = new Vector2(4, 2);
			body.AddComponent<CarBody>();
			Make("Floor", 0, -3.6f, body).AddComponent<BoxCollider2D>().size = new Vector2(4, 0.2f);
		}
		// A bucket on the ground at x 118, to be loaded onto the car.
		var bucket = Make("Bucket", 118, Config.GROUND_LEVEL);
		bucket.AddComponent<BoxCollider2D>();
		bucket.AddComponent<CharacterControl>().type = CharacterControl.object_type.OTHER;
		Engine.Run(150);
		RunUntil(() => AdServices.CanShowAd("purchase_branch"));
		OpenFromCar(1);
		Engine.Press(popup.gameObject, "ShowAd");
		RunUntil(() => buttons[1].state == CarButton.STATE_ACTIVE);
		// Once car 1 is won by ad, the camera moves to 123, where the drags happen.
		cam.GetComponent<CameraMovement>().MoveCameraTo(123);
		Engine.Run(60);

		var car = buttons[1].Car;
		// The car is dragged down at x 123 and must come to rest on the ground; the bucket dropped
		// on its body settles at -4.06, on the body's floor.
		TestScene.Drag(new Vector3(123, 2, 0), new Vector3(123, -3, 0));
		Engine.Run(120);
		TestScene.Near(new Vector3(123, Config.GROUND_LEVEL, 0), car.transform.position);
		TestScene.Drag(bucket.transform.position, new Vector3(123, -3.5f, 0));
		Engine.Run(120);
		TestScene.Near(new Vector3(123, -4.06f, 0), bucket.transform.position);
		// Dragging the car by its lower part to x 126 leaves it resting there with the bucket
		// carried along at the same height.
		TestScene.Drag(new Vector3(121.5f, -4.8f, 0), new Vector3(126, -3, 0));
		Engine.Run(360);
		Assert.Equal(CharacterControl.STATE_RESTING, car.GetComponent<CharacterControl>().state);
		TestScene.Near(new Vector3(126, Config.GROUND_LEVEL, 0), car.transform.position);
		TestScene.Near(new Vector3(126, -4.06f, 0), bucket.transform.position);
	}

	[Fact]
	public void SwitchedCarIsSavedAndActiveOnNextStart()
	{
		Engine.Reset();
		Begin();
		BuyGranted(1);
		Engine.Press(buttons[2].gameObject, "TryToUnlockCar");
		Assert.Equal(CarButton.STATE_ACTIVE, buttons[2].state);
		Assert.Equal("Car2", SavedData.GetString("Current_Car"));
		// Pausing, then keeping persistentDataPath across Reset and loading SavedData, plays a
		// restart that reads what the game saved.
		Engine.Pause(true);

		string data = Application.persistentDataPath;
		Engine.Reset();
		Engine.SetPersistentDataPath(data);
		SavedData.Load();
		Build();
		Engine.Run(3);
		// After the restart only Car2 is shown and active, and it is the active button.
		Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.Car.activeSelf));
		Assert.Equal(new[] { CarButton.STATE_LOCKED, CarButton.STATE_LOCKED, CarButton.STATE_ACTIVE }, buttons.Select(b => b.state));
		Assert.Same(buttons[2], cars.active_button);
	}

	[Fact]
	public void TestPurchaseRefusedUnpaidAndRestoreUnsupportedOnAndroid()
	{
		Engine.Reset();
		FreshStore();
		new GameObject("PurchaseHandler").AddComponent<PurchaseHandler>();
		var iap = new GameObject("IAPManager").AddComponent<IAPManager>();
		// Three frames let the store set up before the buy.
		Engine.Run(3);
		// The test product is declined with PaymentDeclined, no ProcessPurchase runs, and
		// restoring reports it is not supported on Android.
		PurchaseHandler.BuyProductID(PurchaseHandler.kProductId);
		Engine.Run(2);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + PurchaseHandler.kProductId + "', PurchaseFailureReason: PaymentDeclined", Engine.logs);
		Assert.DoesNotContain(Engine.logs, l => l.StartsWith("ProcessPurchase"));
		iap.RestorePurchases();
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Engine.logs);
	}
}
