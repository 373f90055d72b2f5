/*
 * Each test builds one drop target, puts objects beside it, drags one onto it and checks what
 * follows: what the target holds, what it spawned or removed (counted by name), which sounds
 * appear in Engine.sounds, and where things came to rest. Factories share one layout from Factory:
 * an object at (4, GROUND) with an Animator from Anim and a SNAP_POINT child at the same spot, so
 * a drop at or just above (4, GROUND) lands on the snap point. Products start at SpawnPoint's (7,
 * 0) and fall. Anim can fire a named event half a second into its one-second Work state. Tutorial
 * flags are static, so a test that checks one clears it first.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;
using TMPro;
using type = CharacterControl.object_type;

// Issue 4: where a dropped object goes (snap points and their factories, characters, market, car body) and the grill
// and garden reached through CharacterControl.
public class DropTargetTests {
	const float GROUND = Config.GROUND_LEVEL;

	/// <summary>
	/// Products, effects and rewards are all characters made into prefabs, of type FOOD unless a
	/// type is given.
	/// </summary>
	static GameObject Prefab (string _name, type _type = type.FOOD) {
		return TestScene.Prefab (TestScene.Character (_name, 0, 0, _type));
	}

	// Idle state (looping) -> _trigger -> "Work" (1 s, _event at 0.5 s) -> back to idle.
	static Animator Anim (GameObject _obj, string _idle, string _trigger, string _event = null) {
		// The controller is built by hand: a looping idle state, a one-second Work state, a
		// trigger from idle to Work and an exit back.
		RuntimeAnimatorController c = new RuntimeAnimatorController ();
		c.AddState (_idle, 1, true);
		c.AddState ("Work", 1);
		c.AddTransition (_idle, "Work", _trigger);
		c.AddExitTransition ("Work", _idle);
		// Bin and Freeza pass null, so their Work state fires nothing.
		if (_event != null)
			c.AddEvent ("Work", 0.5f, _event);
		Animator animator = _obj.AddComponent<Animator> ();
		animator.runtimeAnimatorController = c;
		return animator;
	}

	// A factory at (4, GROUND) with its animator and a snap point child at the same place.
	static T Factory<T> (string _name, string _idle, string _trigger, string _event, out CharacterControl _snap) where T : Component {
		GameObject obj = new GameObject (_name);
		obj.transform.position = At (4, GROUND);
		Anim (obj, _idle, _trigger, _event);
		_snap = TestScene.Character ("Snap", 4, GROUND, type.SNAP_POINT);
		// The snap point is a child of the factory object before AddComponent<T> runs, so the
		// component is added with its snap point already in place.
		_snap.transform.parent = obj.transform;
		return obj.AddComponent<T> ();
	}

	static GameObject SpawnPoint () {
		GameObject point = new GameObject ("SpawnPoint");
		// Three to the right of the factory and above the floor, so spawned products fall to (7,
		// GROUND).
		point.transform.position = At (7, 0);
		return point;
	}

	[Fact]
	public void MilkFactory () {
		Engine.Reset ();
		Tutorial.has_milked = false;
		SoundManager sound = TestScene.MainCamera ().GetComponent<SoundManager> ();
		CharacterControl snap;
		MilkFactory factory = Factory<MilkFactory> ("MilkFactory", "Idle", "StartFactory", "Spawn", out snap);
		factory.spawn_point = SpawnPoint ();
		factory.spawn_effect = Prefab ("Sparkle");
		factory.sound_manager = sound;
		CharacterControl cow = TestScene.Character ("Cow", 0, GROUND);
		cow.resource = Prefab ("Milk");
		Engine.Run (2);
		// Dropped at (4, -4.2), just above the snap point, the cow is held there at once.
		TestScene.Drag (At (0, GROUND), At (4, -4.2f));
		Assert.Equal (CharacterControl.STATE_GRABBED, cow.state);
		Assert.Equal (cow, snap.GetCharacterObject ());
		Assert.True (Tutorial.has_milked);
		// After 60 frames the cow has settled at the snap point and a milk exists, marked to save.
		Engine.Run (60);
		Near (At (4, GROUND), cow.transform.position);
		CharacterControl milk = GameObject.Find ("Milk").GetComponent<CharacterControl> ();
		Assert.True (milk.GetIfSave ());
		// Another 60 frames let the milk fall from the spawn point to the ground.
		Engine.Run (60);
		Near (At (7, GROUND), milk.transform.position);
		// The milk can then be dragged and dropped like any other character.
		TestScene.Drag (At (7, GROUND), At (-3, 0));
		Engine.Run (60);
		Near (At (-3, GROUND), milk.transform.position);
	}

	[Fact]
	public void SewingMachine () {
		Engine.Reset ();
		SoundManager sound = TestScene.MainCamera ().GetComponent<SoundManager> ();
		CharacterControl snap;
		SewingMashine machine = Factory<SewingMashine> ("SewingMashine", "Sewing_Mashine_Idle", "start", "Spawn", out snap);
		machine.spawn_point = SpawnPoint ();
		machine.spawn_effect = Prefab ("Sparkle");
		machine.smoke_particles = machine.gameObject.AddComponent<ParticleSystem> ();
		machine.wool_resource = Prefab ("Wool");
		// The only clothing the machine can make is a scarf, of type HAT.
		machine.clothes_list = new[] { Prefab ("Scarf", type.HAT) };
		machine.sound_manager = sound;
		CharacterControl sheep = TestScene.Character ("Sheep", 0, GROUND);
		// The sheep's resource is the very prefab set as wool_resource; after 70 frames there is a
		// scarf and no wool.
		sheep.resource = machine.wool_resource;
		CharacterControl goat = TestScene.Character ("Goat", -2, GROUND);
		goat.resource = Prefab ("Cheese");
		Engine.Run (2);
		TestScene.Drag (At (0, GROUND), At (4, GROUND));
		Engine.Run (70);
		Assert.Equal (1, TestScene.Count ("Scarf"));
		Assert.Equal (0, TestScene.Count ("Wool"));

		// Dragging the sheep off empties the snap point for the goat.
		TestScene.Drag (At (4, GROUND), At (-5, GROUND));
		Assert.Null (snap.GetCharacterObject ());
		TestScene.Drag (At (-2, GROUND), At (4, GROUND));
		Engine.Run (70);
		// The goat's cheese comes out as cheese, and no second scarf is made.
		Assert.Equal (1, TestScene.Count ("Cheese"));
		Assert.Equal (1, TestScene.Count ("Scarf"));
	}

	[Fact]
	public void FuelFactoryAndTank () {
		Engine.Reset ();
		GameObject cam = TestScene.MainCamera ();
		SoundManager sound = cam.GetComponent<SoundManager> ();
		CharacterControl snap;
		FuelFactory factory = Factory<FuelFactory> ("FuelFactory", "fuel_factory_idle", "start", "IncreaseFuel", out snap);
		factory.sound_manager = sound;
		factory.fuel_level_mask = new GameObject ("Mask");
		factory.fuel_arrow = new GameObject ("Arrow");
		// The gun is a FUEL character, and the pipe's line runs from Fuel_Pipe_Start to it.
		CharacterControl gun = factory.fuel_gun = TestScene.Character ("FuelGun", -4, GROUND, type.FUEL);
		WaterHose pipe = cam.GetComponent<EffectsList> ().fuel_pipe = new GameObject ("Fuel_Pipe_Start").AddComponent<WaterHose> ();
		pipe.lineRenderer = pipe.gameObject.AddComponent<LineRenderer> ();
		pipe.end_object = gun.gameObject;
		// The tank is a 2 by 2 trigger at (-4, 0), straight above the gun, and watches the gun's
		// collider.
		FuelTank tank = factory.fuel_tank = TestScene.SpriteObject ("Tank", -4, 0, 2, 2).AddComponent<FuelTank> ();
		tank.gameObject.AddComponent<BoxCollider2D> ().isTrigger = true;
		tank.fuel_gun_col = gun.GetComponent<Collider2D> ();
		tank.fuel_gun_animator = Anim (gun.gameObject, "fuel_gun_idle", "start");
		tank.tank_animator = tank.gameObject.AddComponent<Animator> ();
		tank.fuel_particles = tank.gameObject.AddComponent<ParticleSystem> ();
		tank.sound_manager = sound;
		tank.audio_source = tank.gameObject.AddComponent<AudioSource> ();
		CharacterControl can = TestScene.Character ("Can", 0, GROUND, type.OTHER);
		// 330 frames pass before any touch, with the gun away from the tank.
		Engine.Run (330);

		// The gun left in the tank drains the factory, and the ding plays once when it is empty.
		TestScene.Drag (At (-4, GROUND), At (-4, 0));
		// Dropped at the tank, the gun becomes detachable and the tank enters STATE_COLLIDE; the
		// pipe's point at index 50 is no longer at x = 0.
		Assert.Equal (CharacterControl.STATE_DETACHABLE, gun.state);
		Assert.Equal (FuelTank.STATE_COLLIDE, tank.state);
		Assert.NotEqual (0, pipe.lineRenderer.GetPosition (50).x);
		Engine.Run (120);
		// 120 frames empty the factory's mask, and exactly one ding has been recorded.
		Assert.True (factory.fuel_level_mask.transform.localScale.y <= 0);
		Assert.Single (Engine.sounds.Where (s => s == "timer_ding"));

		// The can on the factory's snap point refills it past 0.9 within 120 frames, with no
		// second ding.
		TestScene.Drag (At (0, GROUND), At (4, GROUND));
		Assert.Equal (can, snap.GetCharacterObject ());
		Engine.Run (120);
		Assert.True (factory.fuel_level_mask.transform.localScale.y > 0.9f);
		Assert.Single (Engine.sounds.Where (s => s == "timer_ding"));
	}

	[Fact]
	public void BinTrashes () {
		Engine.Reset ();
		GameObject cam = TestScene.MainCamera ();
		CharacterControl snap;
		Bin bin = Factory<Bin> ("Bin", "Idle", "play", null, out snap);
		bin.effects_list = cam.GetComponent<EffectsList> ();
		bin.sound_manager = bin.effects_list.sound_manager;
		bin.point = bin.transform;
		TestScene.Character ("Carrot", 0, GROUND, type.FOOD);
		Engine.Run (2);
		// A single step after the drop removes the carrot, makes a pipe smoke effect and records
		// "trash".
		TestScene.Drag (At (0, GROUND), At (4, GROUND));
		Engine.Step ();
		Assert.Equal (0, TestScene.Count ("Carrot"));
		Assert.Equal (1, TestScene.Count ("pipe_smoke_explode(Clone)"));
		Assert.Contains ("trash", Engine.sounds);
	}

	[Fact]
	public void FreezerFreezes () {
		Engine.Reset ();
		Tutorial.has_freezed = false;
		SoundManager sound = TestScene.MainCamera ().GetComponent<SoundManager> ();
		CharacterControl snap;
		Freeza freeza = Factory<Freeza> ("Freeza_Cont", "freeza_idle", "freeza_on", null, out snap);
		// The doors are a 2 by 3 trigger over the freezer with their own two-state controller,
		// switched by the "open" and "close" triggers.
		GameObject doors_obj = TestScene.SpriteObject ("Doors", 4, GROUND, 2, 3);
		doors_obj.AddComponent<BoxCollider2D> ().isTrigger = true;
		doors_obj.AddComponent<ClickObject> ();
		RuntimeAnimatorController c = new RuntimeAnimatorController ();
		c.AddState ("freeza_closed", 1, true);
		c.AddState ("freeza_opened", 1, true);
		c.AddTransition ("freeza_closed", "freeza_opened", "open");
		c.AddTransition ("freeza_opened", "freeza_closed", "close");
		doors_obj.AddComponent<Animator> ().runtimeAnimatorController = c;
		FreezaDoors doors = freeza.down_doors = doors_obj.AddComponent<FreezaDoors> ();
		// Doors and freezer share the factory's snap point as their down point.
		doors.snap_point = freeza.down_point = snap;
		doors.sound_manager = sound;
		CharacterControl milk = TestScene.Character ("Milk", 0, GROUND, type.FOOD);
		milk.stackable = true;
		milk.freezed_resource = Prefab ("IceCream");
		Engine.Run (2);
		// While the milk is held over the freezer, the doors stand open.
		TestScene.Grab (At (0, GROUND), At (4, GROUND));
		Assert.Equal (FreezaDoors.STATE_OPEN, doors.state);
		TestScene.Release ();
		// Ten frames after release the doors have closed, the milk is gone, and the snap point
		// holds an IceCream in STATE_GRABBED.
		Engine.Run (10);
		Assert.Equal (FreezaDoors.STATE_CLOSED, doors.state);
		Assert.Equal (0, TestScene.Count ("Milk"));
		Assert.Equal ("IceCream", snap.GetCharacterObject ().name);
		Assert.Equal (CharacterControl.STATE_GRABBED, snap.GetCharacterObject ().state);
		Assert.True (Tutorial.has_freezed);
	}

	[Fact]
	public void HatsAndStacksRideAlong () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl dog = TestScene.Character ("Dog", 0, GROUND);
		CharacterControl cow = TestScene.Character ("Cow", 4, GROUND);
		CharacterControl hat = TestScene.Character ("Hat", -3, GROUND, type.HAT);
		CharacterControl chick = TestScene.Character ("Chick", -6, GROUND, type.CHARACTER, 0.5f, 0.5f);
		chick.stackable = true;
		hat.transform.position = new Vector3 (-3, GROUND, -1);
		chick.transform.position = new Vector3 (-6, GROUND, -1);
		Engine.Run (2);
		// Dropped at (0, -4.2) over the dog, the hat is worn by it.
		TestScene.Drag (At (-3, GROUND), At (0, -4.2f));
		Assert.Equal (hat, dog.GetHatObject ());
		// Dropped at (4, -4.2) over the cow, the chick is held by it and settles at y = -3.75.
		TestScene.Drag (At (-6, GROUND), At (4, -4.2f));
		Assert.Equal (chick, cow.GetCharacterObject ());
		Engine.Run (30);
		Near (new Vector3 (4, -3.75f, -1), chick.transform.position);

		// The dog is dragged by a point at y = -4.9, below its hat, so the dog moves and not the
		// hat.
		TestScene.Drag (At (0, -4.9f), At (-2, -4.9f));
		TestScene.Drag (At (4, GROUND), At (2, GROUND));
		Engine.Run (30);
		// After 30 frames hat and chick have followed to their carriers' new x, at the same
		// heights.
		Near (new Vector3 (-2, -4.2f, -1), hat.transform.position);
		Near (new Vector3 (2, -3.75f, -1), chick.transform.position);
		Assert.Equal (CharacterControl.STATE_GRABBED, hat.state);

		// Dragged away, the hat is free again.
		TestScene.Drag (At (-2, -4.2f), At (-5, GROUND));
		Assert.Null (dog.GetHatObject ());
		Engine.Run (60);
		Near (new Vector3 (-5, GROUND, -1), hat.transform.position);
	}

	[Fact]
	public void CarrotIsEaten () {
		Engine.Reset ();
		Tutorial.has_eaten = false;
		TestScene.MainCamera ();
		TestScene.Character ("Pig", 0, GROUND);
		TestScene.Character ("Carrot", -3, GROUND, type.FOOD);
		Engine.Run (2);
		// The carrot lands 0.5 from the pig and is gone after one step; the eating effect appears
		// at the pig's spot (0, GROUND), not at the drop point.
		TestScene.Drag (At (-3, GROUND), At (0.5f, GROUND));
		Engine.Step ();
		Assert.Equal (0, TestScene.Count ("Carrot"));
		Near (At (0, GROUND), GameObject.Find ("eating_effect(Clone)").transform.position);
		Assert.Contains ("eating", Engine.sounds);
		Assert.True (Tutorial.has_eaten);
	}

	[Fact]
	public void MarketChallenge () {
		Engine.Reset ();
		GameObject cam = TestScene.MainCamera ();
		Market market = TestScene.Location ("MARKET", 0, -3, 4, 4).AddComponent<Market> ();
		market.touch_controller = cam.GetComponent<TouchController> ();
		market.effects_list = cam.GetComponent<EffectsList> ();
		market.camera = GameObject.Find ("CameraRig").GetComponent<CameraMovement> ();
		market.text = new GameObject ("Count").AddComponent<TextMeshPro> ();
		market.rez_icon = TestScene.SpriteObject ("Icon", 0, 0);
		market.arrow = new GameObject ("Arrow");
		market.spring = new GameObject ("Spring");
		GameObject gift = TestScene.SpriteObject ("Gift", 6, 2);
		gift.AddComponent<BoxCollider2D> ();
		gift.AddComponent<ClickObject> ();
		market.gift = Engine.MakePrefab (gift);
		market.confetti = Prefab ("Confetti");
		market.sparkles = Prefab ("Sparkles");
		// Four resources with the egg stackable, and one reward; the count starts at 2, and later
		// checks show eggs are what it counts.
		market.resources = new[] { Prefab ("Corn"), Prefab ("Egg"), Prefab ("Tomato"), Prefab ("Potato") };
		market.resources [1].GetComponent<CharacterControl> ().stackable = true;
		market.rewards = new[] { Prefab ("Reward", type.HAT) };
		for (int i = 0; i < 3; i++)
			Object.Instantiate (market.resources [1], At (-5 - i * 2, GROUND), Quaternion.identity).name = "Egg";
		TestScene.Character ("Chick", 6, GROUND);
		Engine.Run (2);
		Assert.Equal ("2", market.text.text);

		// An egg on the scale, then a chick with the second egg stacked on it.
		TestScene.Drag (At (-5, GROUND), At (-1, -2.5f));
		// After 130 frames the egg on the scale lowers the count to 1 and the market sinks below
		// -3.35.
		Engine.Run (130);
		Assert.Equal ("1", market.text.text);
		Assert.True (market.transform.position.y < -3.35f);
		// The chick goes on the scale first, then an egg at (1, -2.2) lands on it; the stacked egg
		// counts too.
		TestScene.Drag (At (6, GROUND), At (1, -2.5f));
		TestScene.Drag (At (-7, GROUND), At (1, -2.2f));
		Engine.Step ();
		Assert.Equal ("0", market.text.text);
		// A third egg is one more than asked for: it stays, and does not count for the next challenge.
		TestScene.Drag (At (-9, GROUND), At (-1, -2.2f));

		// After 70 frames there is a gift, two smoke_explode effects, a single egg left, and a new
		// count of 2.
		Engine.Run (70);
		Assert.Equal (1, TestScene.Count ("Gift(Clone)"));
		Assert.Equal (1, TestScene.Count ("Egg"));
		Assert.Equal (2, TestScene.Count ("smoke_explode(Clone)"));
		Assert.Equal ("2", market.text.text);
		// Tapping the gift at (6, 2) removes it and leaves a Reward marked to save.
		TestScene.Tap (At (6, 2));
		Engine.Step ();
		Assert.Equal (0, TestScene.Count ("Gift(Clone)"));
		Assert.True (GameObject.Find ("Reward").GetComponent<CharacterControl> ().GetIfSave ());
	}

	[Fact]
	public void CarBodySinks () {
		Engine.Reset ();
		TestScene.MainCamera ();
		// A 4 by 2 location at (0, -3); its floor child is a 4 by 0.2 box centred at y = -3.6, so
		// its top is at -3.5.
		GameObject body = TestScene.Location ("CAR_BODY", 0, -3, 4, 2);
		body.AddComponent<CarBody> ();
		GameObject floor = new GameObject ("Floor");
		floor.transform.position = At (0, -3.6f);
		floor.transform.parent = body.transform;
		floor.AddComponent<BoxCollider2D> ().size = new Vector2 (4, 0.2f);
		CharacterControl cow = TestScene.Character ("Cow", -6, GROUND);
		CharacterControl chick = TestScene.Character ("Chick", -8, GROUND, type.CHARACTER, 0.5f, 0.5f);
		chick.stackable = true;
		Engine.Run (2);
		// Dropped on the body, the cow comes to rest on the floor.
		TestScene.Drag (At (-6, GROUND), At (0, -2.5f));
		Engine.Run (360);
		Assert.Equal (CharacterControl.STATE_RESTING, cow.state);
		// After 360 frames the body has sunk 0.06 to -3.06, and the cow, on the floor that moves
		// with it, to -3.56.
		Near (At (0, -3.06f), body.transform.position);
		Near (At (0, -3.56f), cow.transform.position);
		TestScene.Drag (At (-8, GROUND), At (0, -3.1f));
		Engine.Run (360);
		// The chick sinks the body another 0.06 to -3.12, with the cow following to -3.62.
		Near (At (0, -3.12f), body.transform.position);
		Near (At (0, -3.62f), cow.transform.position);
	}

	[Fact]
	public void GrillCooks () {
		Engine.Reset ();
		Tutorial.has_cooked = false;
		GameObject cam = TestScene.MainCamera ();
		GameObject grill = TestScene.Location ("GRILL", 0, -3.5f, 3, 3);
		// The grill is a location carrying a CharacterControl of type OTHER.
		grill.AddComponent<CharacterControl> ().type = type.OTHER;
		GameObject button = TestScene.SpriteObject ("GrillButton", 3, -3);
		button.AddComponent<BoxCollider2D> ();
		button.AddComponent<ClickObject> ();
		button.transform.parent = grill.transform;
		CharacterControl sausage = TestScene.Character ("Sausage", -5, GROUND, type.FOOD);
		CharacterControl steak = TestScene.Character ("Steak", -7, GROUND, type.FOOD);
		Material hot = cam.GetComponent<EffectsList> ().hot_shader;
		Engine.Run (2);
		// The button at (3, -3) is tapped before the drop; the sausage then gets hot_shader, a
		// smoke effect, the "grilling" sound and has_cooked.
		TestScene.Tap (At (3, -3));
		TestScene.Drag (At (-5, GROUND), At (0, -3));
		Engine.Run (60);
		Assert.Equal (hot, sausage.GetRenderer ().material);
		Assert.Equal (1, TestScene.Count ("grill_smokes(Clone)"));
		Assert.Contains ("grilling", Engine.sounds);
		Assert.True (Tutorial.has_cooked);

		// After a second tap of the button, the steak dropped on the grill falls through to (0.5,
		// GROUND) and does not get the hot material.
		TestScene.Tap (At (3, -3));
		TestScene.Drag (At (-7, GROUND), At (0.5f, -3));
		Engine.Run (60);
		Near (At (0.5f, GROUND), steak.transform.position);
		Assert.NotEqual (hot, steak.GetRenderer ().material);
	}

	[Fact]
	public void GardenPullAndSplash () {
		Engine.Reset ();
		GameObject cam = TestScene.MainCamera ();
		GameObject bed = TestScene.Location ("GARDEN", 0, -4, 7, 2);
		Garden garden = bed.AddComponent<Garden> ();
		// Front and back grow areas are one 7 by 0.5 sprite.
		garden.grow_area_front = garden.grow_area_back = TestScene.SpriteObject ("Front", 0, -4, 7, 0.5f);
		garden.veggies = new[] { Prefab ("Carrot") };
		garden.sound_manager = cam.GetComponent<SoundManager> ();
		garden.lock_manager = new GameObject ("Lock").AddComponent<LockManager> ();
		garden.lock_manager.objects_to_disable = new GameObject[0];
		GameObject seedling = new GameObject ("Seedling");
		seedling.AddComponent<Seedling> ();
		RuntimeAnimatorController c = new RuntimeAnimatorController ();
		c.AddState ("seedling_grow", 1);
		c.AddState ("seedling_remove", 0.1f);
		// The "remove" trigger works from any state, and its "Remove" event fires 0.05 into the
		// 0.1-second removal.
		c.AddTransition ("Any", "seedling_remove", "remove");
		c.AddEvent ("seedling_remove", 0.05f, "Remove");
		seedling.AddComponent<Animator> ().runtimeAnimatorController = c;
		garden.seedling = Engine.MakePrefab (seedling);
		// The hose's water hits a CharacterControl under the garden.
		CharacterControl soil = TestScene.Character ("Soil", 0, -4, type.OTHER, 7, 0.5f);
		soil.transform.parent = bed.transform;
		soil.transform.position = new Vector3 (0, -4, 1);
		WaterParticles water = new GameObject ("Water").AddComponent<WaterParticles> ();
		ParticleSystem ps = water.gameObject.AddComponent<ParticleSystem> ();
		GameObject splash = new GameObject ("Splash");
		// The splash made where water lands is tagged WATER_EFFECT and has a 0.2 trigger box.
		splash.AddComponent<NotInteractiveObjectType> ().type = NotInteractiveObjectType.object_type.WATER_EFFECT;
		BoxCollider2D splash_box = splash.AddComponent<BoxCollider2D> ();
		splash_box.size = new Vector2 (0.2f, 0.2f);
		splash_box.isTrigger = true;
		water.particle_col_effect = Engine.MakePrefab (splash);
		// After 10 frames the 7-wide bed is full: 7 carrots and no seeds.
		Engine.Run (10);
		Assert.Equal (7, TestScene.Count ("Carrot"));
		Assert.Equal (0, TestScene.Count ("Seed_Of_Carrot"));

		// One carrot stands at x = -0.5; pulling it marks it to save and leaves that spot empty.
		CharacterControl pulled = Object.FindObjectsOfType<CharacterControl> ().First (v => v.name == "Carrot" && v.transform.position.x == -0.5f);
		TestScene.Drag (pulled.transform.position, At (6, 0));
		Assert.True (pulled.GetIfSave ());
		// Two hits, at 0.5 where a carrot still stands and at the emptied -0.5, give one seed
		// after a step.
		Engine.ReportParticleCollision (ps, soil.gameObject, At (0.5f, -4));
		Engine.ReportParticleCollision (ps, soil.gameObject, At (-0.5f, -4));
		Engine.Step ();
		Assert.Equal (1, TestScene.Count ("Seed_Of_Carrot"));
		// Five more hits on the seed, 20 frames apart, grow it: the 6 carrots left in the bed, the
		// pulled one and the new one make 8.
		for (int i = 0; i < 5; i++) {
			Engine.ReportParticleCollision (ps, soil.gameObject, At (-0.5f, -4));
			Engine.Run (20);
		}
		Assert.Equal (8, TestScene.Count ("Carrot"));
	}
}
