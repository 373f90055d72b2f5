// The scenes as the engine would load them, built in code from the game's classes with blank sprites.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalneNor;
using T = CharacterControl.object_type;

/// <summary>
/// Holds the scene builders that Program registers by name: Build assembles the farm, while
/// BuildScene1 and BuildScene2 assemble the two ad test scenes.
/// </summary>
public static class FarmScene {
	public const string NAME = "Farm";
	/// <summary>
	/// Every animal and every placed piece of produce in Build stands at this height.
	/// </summary>
	const float G = Config.GROUND_LEVEL;

	/// <summary>
	/// _x, _y and _z set transform.position, which is a world position, so a child given a _parent
	/// is placed by its absolute scene coordinates and not as an offset. A sprite is added only
	/// when _w is positive, so the default _w of 0 gives an empty marker object and ignores _h.
	/// </summary>
	static GameObject Make (string _name, float _x, float _y, float _w = 0, float _h = 0, GameObject _parent = null, float _z = 0) {
		var go = new GameObject (_name);
		if (_parent != null) {
			go.transform.parent = _parent.transform;
		}
		go.transform.position = new Vector3 (_x, _y, _z);
		if (_w > 0) {
			go.AddComponent<SpriteRenderer> ().sprite = Engine.BlankSprite (_w, _h);
		}
		return go;
	}

	/// <summary>
	/// Returns the same object so calls can chain. A _trigger of true gives an area that other
	/// colliders pass through, while false gives a solid box.
	/// </summary>
	static GameObject Box (GameObject _go, float _w, float _h, bool _trigger) {
		var box = _go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (_w, _h);
		box.isTrigger = _trigger;
		return _go;
	}

	/// <summary>
	/// The collider matches the sprite size, so the Cow built with width 2 and height 1.4 gets a 2
	/// by 1.4 solid box at (-4.5, G).
	/// </summary>
	static CharacterControl Char (string _name, T _type, float _x, float _y, float _w, float _h, GameObject _parent = null) {
		var c = Box (Make (_name, _x, _y, _w, _h, _parent), _w, _h, false).AddComponent<CharacterControl> ();
		c.type = _type;
		return c;
	}

	// A prefab that saved data reloads from Resources "Folder/Name".
	static GameObject Prefab (string _folder, string _name, T _type, float _w, float _h) {
		// The template is built at the origin and registered under a path such as "Food/Milk".
		// Place then puts copies where they are needed.
		var go = Engine.MakePrefab (Char (_name, _type, 0, 0, _w, _h).gameObject);
		Engine.RegisterResource (_folder + "/" + _name, go);
		return go;
	}

	static GameObject Place (GameObject _prefab, float _x, float _y) {
		// Unity's Instantiate gives copies a changed name, so the prefab's name is restored. This
		// lets saved data find each copy by that name, and both Egg copies are named "Egg".
		var go = Object.Instantiate (_prefab, new Vector3 (_x, _y, 0), _prefab.transform.rotation);
		go.name = _prefab.name;
		return go;
	}

	static GameObject Effect (string _name) {
		// Each effect is a 1 by 1 sprite whose DestroyWhenEmpty is set to destroy it after a play
		// time of 1. It is returned as a prefab for the game to instantiate.
		var d = Make (_name, 0, 0, 1, 1).AddComponent<DestroyWhenEmpty> ();
		d.destroy_after_time = true;
		d.play_time = 1;
		return Engine.MakePrefab (d.gameObject);
	}

	static Animator Anim (GameObject _go, RuntimeAnimatorController _c) {
		var a = _go.AddComponent<Animator> ();
		a.runtimeAnimatorController = _c;
		return a;
	}

	// Idle state, a trigger into a one-shot state that returns to idle, and an optional clip event.
	static RuntimeAnimatorController Ctrl (string _idle, string _trigger, string _work, float _length, string _event = null, float _at = 0) {
		// The milk factory's call passes "StartFactory" to move into the 2-long "Work" state,
		// fires "Spawn" 1.5 into it, and then the exit transition returns to "Idle".
		var c = new RuntimeAnimatorController ();
		c.AddState (_idle, 1, true);
		c.AddState (_work, _length);
		c.AddTransition (_idle, _work, _trigger);
		c.AddExitTransition (_work, _idle);
		if (_event != null) {
			c.AddEvent (_work, _at, _event);
		}
		return c;
	}

	// Fills every empty public field of type _t with _make(field name).
	static void Fill (object _o, System.Type _t, System.Func<string, object> _make) {
		// Only public instance fields whose declared type is exactly _t are matched, so
		// typeof(AudioClip) skips AudioClip[] fields, which is why Build fills them in a second
		// call. Fields that already hold a value are kept, and each new value is made from its
		// field's name.
		foreach (var f in _o.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			if (f.FieldType == _t && f.GetValue (_o) == null) {
				f.SetValue (_o, _make (f.Name));
			}
		}
	}

	static Camera MakeCamera (float _x) {
		// At z -10 the camera sits in front of everything Build places, whose z runs from 0 to the
		// background's 10. Program's PrintView reads it back through Camera.main.
		var cam = Make ("Main Camera", _x, 0, 0, 0, null, -10).AddComponent<Camera> ();
		Engine.SetMainCamera (cam);
		return cam;
	}

	// The services object: the first scene holds it, and it stays across scene loads.
	static void Services () {
		// After the first scene, the AdServices object survives loads because its Awake calls
		// DontDestroyOnLoad, so it is found here and no second one is made.
		if (Object.FindObjectOfType<AdServices> () == null) {
			// analytics hits go to this machine, never out
			new GameObject ("AdServices").AddComponent<AdServices> ().collect_url = "http://127.0.0.1:8093/collect";
		}
	}

	public static void Build () {
		// The camera first: the others read it in their Start.
		var cam = MakeCamera (-20);
		var cam_go = cam.gameObject;
		// The controllers all live on the camera object, and the links set below give them shared
		// references instead of lookups.
		var touch = cam_go.AddComponent<TouchController> ();
		var move = cam_go.AddComponent<CameraMovement> ();
		var fx = cam_go.AddComponent<EffectsList> ();
		var loc = cam_go.AddComponent<LocationsList> ();
		var sound = cam_go.AddComponent<SoundManager> ();
		move.camera = cam;
		touch.camera_controller = move;
		sound.camera_movement = move;
		sound.audio_source = cam_go.AddComponent<AudioSource> ();
		// Every sound field gets a clip 1 long named after its field, and every array field gets a
		// one-clip array.
		Fill (sound, typeof (AudioClip), n => Engine.Clip (n, 1));
		Fill (sound, typeof (AudioClip[]), n => new[] { Engine.Clip (n, 1) });
		fx.sound_manager = sound;
		fx.hot_shader = new Material ();
		Fill (fx, typeof (GameObject), n => Effect (n));
		Fill (fx, typeof (Sprite), n => Engine.BlankSprite (1, 1));
		Services ();
		new GameObject ("IAPManager").AddComponent<IAPManager> ();

		// Background (touched to scroll), its layers and the ground.
		touch.background = Box (Make ("Background", 74, 0, 0, 0, null, 10), 400, 40, false).GetComponent<BoxCollider2D> ();
		move.backgrounds = new BackgroundLayer[2];
		for (int i = 0; i < 2; i++) {
			// For i = 0 the layer sits at y 1, z 5 with a 60-wide child; for i = 1 it sits at y 2,
			// z 4 with a 100-wide child.
			var layer = Make ("BackgroundLayer" + i, -20, 1 + i, 0, 0, null, 5 - i).AddComponent<BackgroundLayer> ();
			Make ("layer_width_cont", -20, 1 + i, 60 + 40 * i, 4, layer.gameObject);
			layer.main_camera = move;
			move.backgrounds [i] = layer;
		}
		// The ground is a trigger spanning the same x range as the background, -126 to 274, at y
		// -5.5.
		loc.MAIN_GROUND = Box (Make ("Ground", 74, -5.5f, 400, 2, null, 1), 400, 2, true);

		// Produce and rewards: prefabs, found again by name when saved data reloads them.
		var milk = Prefab ("Food", "Milk", T.FOOD, 0.6f, 0.8f);
		var egg = Prefab ("Food", "Egg", T.FOOD, 0.4f, 0.5f);
		var carrot = Prefab ("Food", "Carrot", T.FOOD, 0.3f, 0.8f);
		var apple = Prefab ("Food", "Apple", T.FOOD, 0.5f, 0.5f);
		var wool = Prefab ("Items", "Wool", T.OTHER, 0.8f, 0.6f);
		var scarf = Prefab ("Hats", "Scarf", T.HAT, 0.8f, 0.3f);
		var sweater = Prefab ("Items", "Sweater", T.OTHER, 1, 1);
		var glasses = Prefab ("Glasses", "Sunglasses", T.FACE, 0.6f, 0.2f);
		var cap = Prefab ("Hats", "Cap", T.HAT, 0.6f, 0.4f);

		// Animals, food and a hat; each animal with its shadow.
		var cow = Char ("Cow", T.CHARACTER, -4.5f, G, 2, 1.4f);
		cow.resource = milk;
		var sheep = Char ("Sheep", T.CHARACTER, -7.5f, G, 1.6f, 1.2f);
		sheep.resource = wool;
		var hen = Char ("Chicken", T.CHARACTER, -2, G, 0.8f, 0.8f);
		hen.resource = egg;
		// Of the three animals, only the chicken is marked stackable.
		hen.stackable = true;
		foreach (var animal in new[] { cow, sheep, hen }) {
			// Shadows are built unparented at the origin; master and self_init tie each one to its
			// animal.
			var shadow = Make (animal.name + "Shadow", 0, 0, 1, 0.2f).AddComponent<ShadowController> ();
			shadow.master = animal.gameObject;
			shadow.self_init = true;
		}
		Place (carrot, -8.5f, G);
		Place (egg, -10.5f, G);
		Place (egg, -11.2f, G);
		Place (cap, -0.5f, G);
		var chars = cam_go.AddComponent<CharactersList> ();
		chars.COW = cow.gameObject;
		chars.SHEEP = sheep.gameObject;
		chars.CHICKEN = hen.gameObject;
		// ResourceList gets the egg prefab's sprite, not a separate one.
		cam_go.AddComponent<ResourceList> ().EGG = egg.GetComponent<SpriteRenderer> ().sprite;
		cam_go.AddComponent<ClothesList> ();

		// The market: a scale that asks for produce and gives a gift.
		var stand = Make ("Market", -14, -3, 3, 0.3f);
		// The market area is a 4 by 3 trigger centred on the stand at (-14, -3).
		loc.MARKET = Box (Make ("MarketLocation", -14, -3, 0, 0, stand), 4, 3, true);
		var market = stand.AddComponent<Market> ();
		market.touch_controller = touch;
		market.effects_list = fx;
		market.camera = move;
		var count = Make ("MarketCount", -14.5f, -1, 0, 0, stand);
		market.text = count.AddComponent<TextMeshPro> ();
		// The count text and the icon use the same controller shape, where the "play" trigger runs
		// a 0.3-long "pop".
		market.count_animator = Anim (count, Ctrl ("idle", "play", "pop", 0.3f));
		market.rez_icon = Make ("MarketIcon", -13.5f, -1, 0.5f, 0.5f, stand);
		market.rez_animator = Anim (market.rez_icon, Ctrl ("idle", "play", "pop", 0.3f));
		market.arrow = Make ("MarketArrow", -14, -2, 0.1f, 0.6f, stand);
		market.spring = Make ("MarketSpring", -14, -3.5f, 0.2f, 1, stand);
		// The gift is assembled in the scene and then made into a prefab. Its "Open" state runs
		// 0.5 after "play".
		var gift = Box (Make ("Gift", -14, 0, 1, 1), 1, 1, false);
		gift.AddComponent<ClickObject> ().sound_manager = sound;
		Anim (gift, Ctrl ("Idle", "play", "Open", 0.5f));
		market.gift = Engine.MakePrefab (gift);
		market.confetti = Effect ("Confetti");
		market.sparkles = Effect ("Sparkles");
		// Four kinds of produce are accepted, and the two rewards are the sunglasses and the cap.
		market.resources = new[] { carrot, egg, milk, apple };
		market.rewards = new[] { glasses, cap };

		// The milk factory and the sewing machine, each with its snap point; their clip event spawns.
		var mf_go = Box (Make ("MilkFactory", 2, -2.5f, 3, 3), 3, 3, true);
		loc.MILKFACTORY = mf_go;
		// "Spawn" fires 1.5 into the 2-long "Work" state, so produce appears just before the
		// factory returns to idle.
		Anim (mf_go, Ctrl ("Idle", "StartFactory", "Work", 2, "Spawn", 1.5f));
		var mf = mf_go.AddComponent<MilkFactory> ();
		mf.spawn_point = Make ("MilkSpawnPoint", 3.8f, -2, 0, 0, mf_go);
		mf.spawn_effect = Effect ("MilkSpawnEffect");
		// The snap point is a 1 by 1 SNAP_POINT character below the factory, at y -3.8.
		mf.snap_point = Char ("SnapPoint", T.SNAP_POINT, 2, -3.8f, 1, 1, mf_go);
		mf.sound_manager = sound;
		var sm_go = Box (Make ("SewingMashine", 6.5f, -2.5f, 3, 3), 3, 3, true);
		// One sewing machine serves as both the sewing and the wool location.
		loc.SEWINGFACTORY = loc.WOOLFACTORY = sm_go;
		Anim (sm_go, Ctrl ("Sewing_Mashine_Idle", "start", "Sewing_Mashine_Work", 2, "Spawn", 1.5f));
		var sm = sm_go.AddComponent<SewingMashine> ();
		sm.spawn_point = Make ("SewingSpawnPoint", 8.2f, -2, 0, 0, sm_go);
		sm.spawn_effect = Effect ("SewingSpawnEffect");
		sm.smoke_particles = Make ("SewingSmoke", 6.5f, -1, 0, 0, sm_go).AddComponent<ParticleSystem> ();
		sm.clothes_list = new[] { scarf, sweater };
		sm.wool_resource = wool;
		sm.sound_manager = sound;
		// This snap point is not stored on the machine here; it is kept in a local for the
		// tutorial's factories_points.
		var sm_snap = Char ("SnapPoint", T.SNAP_POINT, 6.5f, -3.8f, 1, 1, sm_go);

		// A tree that grows apples at its grow points.
		var tree_go = Box (Make ("Tree", 14, -1.5f, 4, 6), 4, 6, true);
		loc.FIRTREE = tree_go;
		Anim (tree_go, Ctrl ("Idle", "play", "Pulse", 0.5f));
		var tree = tree_go.AddComponent<Tree> ();
		tree.fruits = new[] { apple };
		tree.grow_points = new GrowPoint[3];
		for (int i = 0; i < 3; i++) {
			// The points land at (13, 0), (14, 0.5) and (15, 0), since i % 2 raises only the
			// middle one.
			tree.grow_points [i] = Make ("GrowPoint", 13 + i, 0.5f * (i % 2), 0, 0, tree_go).AddComponent<GrowPoint> ();
		}
		tree.sound_manager = sound;
		tree.audio_source = tree_go.AddComponent<AudioSource> ();

		// The garden: seven slots, full at start.
		var garden_go = Box (Make ("Garden", 22, -4, 0, 0), 8, 2, true);
		loc.GARDEN = garden_go;
		var garden = garden_go.AddComponent<Garden> ();
		garden.veggies = new[] { carrot };
		garden.grow_area_back = Make ("GrowAreaBack", 22, -3.9f, 7, 0.4f, garden_go);
		garden.grow_area_front = Make ("GrowAreaFront", 22, -4.2f, 7, 0.4f, garden_go);
		var seedling = Make ("Seedling", 0, -4.2f, 0.4f, 0.4f);
		seedling.AddComponent<Seedling> ();
		var grow = new RuntimeAnimatorController ();
		grow.AddState ("seedling_grow", 2);
		grow.AddState ("seedling_remove", 0.5f);
		// From "Any" state, "remove" switches to the removal state, whose "Remove" event fires at
		// its end, 0.5 in.
		grow.AddTransition ("Any", "seedling_remove", "remove");
		grow.AddEvent ("seedling_remove", 0.5f, "Remove");
		Anim (seedling, grow);
		garden.seedling = Engine.MakePrefab (seedling);
		garden.sound_manager = sound;
		garden.lock_manager = garden_go.AddComponent<LockManager> ();
		// This is an empty array, not null, so there is nothing to disable.
		garden.lock_manager.objects_to_disable = new GameObject[0];

		// The tutorial hand, and the scene transition.
		var tutorial = new GameObject ("Tutorial").AddComponent<Tutorial> ();
		tutorial.main_camera = move;
		tutorial.touch_controller = touch;
		var hand = Make ("TutorialHand", 0, 0, 0.8f, 1);
		var press = new RuntimeAnimatorController ();
		press.AddState ("Up", 1, true);
		press.AddState ("Down", 1, true);
		// The hand is driven by the bool "down": true presses it and false lifts it, and neither
		// state leaves on its own.
		press.AddBoolTransition ("Up", "Down", "down", true);
		press.AddBoolTransition ("Down", "Up", "down", false);
		Anim (hand, press);
		tutorial.dorvara_hand = Engine.MakePrefab (hand);
		// The tutorial points at the snap points of both factories.
		tutorial.factories_points = new[] { mf.snap_point, sm_snap };
		var transition = new GameObject ("Transition").AddComponent<SceneTransition> ();
		transition.loader_sprites = new[] { Engine.BlankSprite (1, 1), Engine.BlankSprite (1, 1), Engine.BlankSprite (1, 1) };
		transition.image = Make ("Loader", 0, 0, 0, 0, transition.gameObject).AddComponent<Image> ();
		transition.touch_controller = touch;
		transition.audio_source = transition.gameObject.AddComponent<AudioSource> ();
		Fill (transition, typeof (AudioClip), n => Engine.Clip (n, 1));
		var music = new GameObject ("Soundtrack").AddComponent<AudioSource> ();
		// The soundtrack is a looping 120-long clip, handed over as a prefab for the transition to
		// create.
		music.clip = Engine.Clip ("farm_theme", 120);
		music.loop = true;
		transition.soundtrack_prefab = Engine.MakePrefab (music.gameObject);
		// FadeIn passes to Idle on its own, and the "FadeOut" trigger fades out and calls
		// OnFadeCompleted at the end. Loading then calls ChangeSprite at 0.25, and the "End"
		// trigger ends with AllowSceneActivation at 0.5.
		var fade = new RuntimeAnimatorController ();
		fade.AddState ("FadeIn", 0.5f);
		fade.AddState ("Idle", 1, true);
		fade.AddState ("FadeOut", 0.5f);
		fade.AddState ("Loading", 0.5f, true);
		fade.AddState ("End", 0.5f);
		fade.AddExitTransition ("FadeIn", "Idle");
		fade.AddTransition ("Idle", "FadeOut", "FadeOut");
		fade.AddEvent ("FadeOut", 0.5f, "OnFadeCompleted");
		fade.AddExitTransition ("FadeOut", "Loading");
		fade.AddEvent ("Loading", 0.25f, "ChangeSprite");
		fade.AddTransition ("Loading", "End", "End");
		fade.AddEvent ("End", 0.5f, "AllowSceneActivation");
		Anim (transition.gameObject, fade);
	}

	/// <summary>
	/// Creates a fresh unpositioned object named _name that carries a single component C, and
	/// returns the component.
	/// </summary>
	static C Ui<C> (string _name) where C : Component {
		return new GameObject (_name).AddComponent<C> ();
	}

	// The ad test scene: indicators, the config text, the timeouts and the locations dropdown.
	public static void BuildScene1 () {
		// Services is called here too, so the ad object exists even when this scene is the first
		// one loaded.
		MakeCamera (0);
		Services ();
		var s = Ui<Scene1> ("Scene1");
		s.config_text = Ui<Text> ("ConfigText");
		s.int_empty = new GameObject ("InterstitialEmpty");
		s.int_loaded = new GameObject ("InterstitialLoaded");
		s.video_empty = new GameObject ("VideoEmpty");
		s.video_loaded = new GameObject ("VideoLoaded");
		var suite = Ui<AdsTestSuite> ("AdsTestSuite");
		suite.forced_ads_timeout = Ui<Text> ("ForcedAdsTimeout");
		suite.forced_location_branch_end_timeout = Ui<Text> ("BranchEndTimeout");
		suite.locations = Ui<Dropdown> ("Locations");
	}

	public static void BuildScene2 () {
		// The second test scene holds only a camera at x 0, the services object and its Scene2
		// component.
		MakeCamera (0);
		Services ();
		Ui<Scene2> ("Scene2");
	}
}
