/*
 * Each test builds a character with the scripts that watch it, runs a touch or a timed wait, and
 * checks what those scripts did: sound, handle, shadow and eyes following a drag; saved positions
 * surviving a scene reload and being cleared; trees growing fruit; a paint gun colouring layers;
 * hidden characters appearing once; a platform carrying what rests on it; and the tutorial hand.
 * Scenes are either built inline after Engine.Reset or registered with Engine.RegisterScene and
 * loaded with SceneManager.LoadScene, so one builder can be loaded twice to see what carries over.
 * Tutorial flags are static, so a test that checks one clears it first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestScene;

// Issue 3: the object a child moves (CharacterControl) through the scripts that follow it.
public class CharacterTests {
	const float GROUND = Config.GROUND_LEVEL;

	[Fact]
	public void DragAndDrop () {
		Engine.Reset ();
		Tutorial.has_dragged = false;
		TouchController touch = TestScene.MainCamera ().GetComponent<TouchController> ();
		CharacterControl cow = TestScene.Character ("Cow", 0, GROUND);
		CharacterControl pig = TestScene.Character ("Pig", 4, GROUND);
		pig.SetLocked (true);
		// The moo is tied to the cow: it plays while the cow is held and has stopped once the cow
		// has landed.
		PlaySoundOnTouch moo = new GameObject ("Moo").AddComponent<PlaySoundOnTouch> ();
		moo.target = cow;
		moo.sound = Engine.Clip ("moo", 1);
		moo.source = moo.gameObject.AddComponent<AudioSource> ();
		// The handle turns to touch_rot, 30 degrees, while its tool is dragged, and back to 0
		// after it lands.
		ToolHandle handle = new GameObject ("Handle").AddComponent<ToolHandle> ();
		handle.tool = cow;
		handle.touch_rot = 30;
		// The shadow follows the cow on x but stays at ground height, shrinking below 0.7 while
		// the cow is lifted.
		ShadowController shadow = TestScene.SpriteObject ("Shadow", 0, 0).AddComponent<ShadowController> ();
		shadow.master = cow.gameObject;
		shadow.self_init = true;
		// The scarecrow is given the touch controller: with the cow held at x = 3, both eyes end
		// right of x = 0.07.
		ScareCrow scare_crow = new GameObject ("ScareCrow").AddComponent<ScareCrow> ();
		scare_crow.touch_controller = touch;
		scare_crow.left_eye_centre = new GameObject ("LeftCentre");
		scare_crow.right_eye_centre = new GameObject ("RightCentre");
		scare_crow.left_eye = new GameObject ("LeftEye");
		scare_crow.right_eye = new GameObject ("RightEye");
		Engine.Run (2);
		Assert.True (shadow.GetComponent<SpriteRenderer> ().enabled);

		TestScene.Grab (cow.transform.position, At (3, 1));
		Assert.Equal (CharacterControl.STATE_DRAGGING, cow.state);
		// Grab keeps the touch down, so the cow sits at the finger's point, checked to two
		// decimals.
		Assert.Equal (3, cow.transform.position.x, 2);
		Assert.Equal (1, cow.transform.position.y, 2);
		Assert.True (Tutorial.has_dragged);
		// The cow is listed as active only while a touch holds it; after landing the list is
		// empty.
		Assert.Contains (cow, touch.GetActiveCharacters ());
		Assert.True (moo.source.isPlaying);
		Assert.Equal (30, handle.transform.eulerAngles.z, 2);
		Assert.True (shadow.transform.localScale.x < 0.7f);
		Assert.Equal (GROUND, shadow.transform.position.y, 3);
		Assert.True (scare_crow.left_eye.transform.position.x > 0.07f && scare_crow.right_eye.transform.position.x > 0.07f);

		TestScene.Release ();
		Assert.Equal (CharacterControl.STATE_FALLING, cow.state);
		// 60 frames let the fall finish: the cow lands on the ground and keeps the x it was
		// dropped at.
		Engine.Run (60);
		Assert.Equal (CharacterControl.STATE_RESTING, cow.state);
		Assert.Equal (GROUND, cow.transform.position.y, 3);
		Assert.Equal (3, cow.transform.position.x, 2);
		Assert.Empty (touch.GetActiveCharacters ());
		Assert.False (moo.source.isPlaying);
		Assert.Equal (0, handle.transform.eulerAngles.z, 2);
		Assert.True (shadow.GetComponent<SpriteRenderer> ().enabled);

		// A locked animal refuses the touch.
		TestScene.Drag (pig.transform.position, At (4, 2));
		Assert.Equal (CharacterControl.STATE_RESTING, pig.state);
		Assert.Equal (GROUND, pig.transform.position.y, 3);
	}

	[Fact]
	public void SaveAndRestore () {
		Engine.Reset ();
		// The crow prefab is registered under the path Resources.Load asks for below.
		Engine.RegisterResource ("Characters/Crow", TestScene.Prefab (TestScene.Character ("Crow", 0, 0)));
		// The builder makes only the camera and the cow, so any crow seen after a reload came from
		// what was saved.
		Engine.RegisterScene ("Farm", () => {
			TestScene.MainCamera ();
			TestScene.Character ("Cow", 0, GROUND);
		});
		SceneManager.LoadScene ("Farm");
		Engine.Run (2);
		GameObject crow = (GameObject)Object.Instantiate (Resources.Load ("Characters/Crow"), At (2, GROUND), Quaternion.identity);
		crow.name = "Crow";
		// The crow is made at run time and marked with SetToSave; after the reload exactly one
		// stands at its spot (2, GROUND).
		crow.GetComponent<CharacterControl> ().SetToSave ();
		crow.GetComponent<CharacterControl> ().AddToTouchController ();
		TestScene.Drag (At (0, GROUND), At (-3, 0));
		Engine.Run (60);
		// Pause (true) comes after the cow has landed at (-3, GROUND) and before the reload that
		// expects it there.
		Engine.Pause (true);

		SceneManager.LoadScene ("Farm");
		Engine.Run (2);
		// The cow stands at its dragged spot, not at the builder's (0, GROUND).
		Near (At (-3, GROUND), GameObject.Find ("Cow").transform.position);
		Assert.Equal (1, TestScene.Count ("Crow"));
		Near (At (2, GROUND), GameObject.Find ("Crow").transform.position);

		// After Refresh, the reload gives back the builder's layout: the cow at (0, GROUND) and no
		// crow.
		new GameObject ("Refresh").AddComponent<RefreshSavedData> ().Refresh ();
		SceneManager.LoadScene ("Farm");
		Engine.Run (2);
		Near (At (0, GROUND), GameObject.Find ("Cow").transform.position);
		Assert.Equal (0, TestScene.Count ("Crow"));
	}

	[Fact]
	public void TreeGrowsFruit () {
		Engine.Reset ();
		SoundManager sound = TestScene.MainCamera ().GetComponent<SoundManager> ();
		GameObject apple = TestScene.Prefab (TestScene.Character ("Apple", 0, 0, CharacterControl.object_type.FOOD));
		GrowPoint[] points = new GrowPoint[2];
		for (int i = 0; i < 2; i++) {
			// Two trees, each with one grow point, at (0, 2) and (5, 2); the second tree is
			// locked.
			Tree tree = new GameObject ("Tree").AddComponent<Tree> ();
			tree.fruits = new[] { apple };
			tree.sound_manager = sound;
			points [i] = new GameObject ("Point").AddComponent<GrowPoint> ();
			points [i].transform.position = At (i * 5, 2);
			tree.grow_points = new[] { points [i] };
			tree.SetLocked (i == 1);
		}
		// After 185 frames only the unlocked tree's point is full and a single apple exists.
		Engine.Run (185);
		Assert.Equal (GrowPoint.STATE_FULL, points [0].state);
		Assert.Equal (1, TestScene.Count ("Apple"));
		CharacterControl fruit = GameObject.Find ("Apple").GetComponent<CharacterControl> ();
		// A ripe apple stays at its grow point instead of falling.
		Engine.Run (30);
		Near (At (0, 2), fruit.transform.position);

		// Picking it empties the point and clears on_tree at once.
		TestScene.Drag (At (0, 2), At (-3, 0));
		Assert.Equal (GrowPoint.STATE_EMPTY, points [0].state);
		Assert.False (fruit.on_tree);
		// Another 185 frames grow a second apple, while the picked one has fallen to the ground.
		Engine.Run (185);
		Assert.Equal (2, TestScene.Count ("Apple"));
		Assert.Equal (GROUND, fruit.transform.position.y, 3);
	}

	[Fact]
	public void PaintGunPaintsWhileDragged () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl gun = TestScene.Character ("PaintGun", 3, GROUND, CharacterControl.object_type.OTHER);
		PaintGunArea area = new GameObject ("Area").AddComponent<PaintGunArea> ();
		area.transform.parent = gun.transform;
		area.transform.localPosition = Vector3.zero;
		area.paint_gun = gun;
		area.SetColor (new Color32 (255, 0, 0, 255));
		ColorLayer[] layers = new ColorLayer[2];
		for (int i = 0; i < 2; i++) {
			// Each layer is a 2 by 2 sprite at the gun's spot, its texture filled white through
			// SetPixels32 so the colour check has a known start.
			GameObject layer = TestScene.SpriteObject ("Layer", 3, GROUND, 2, 2);
			Texture2D texture = layer.GetComponent<SpriteRenderer> ().sprite.texture;
			texture.SetPixels32 (System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Repeat (new Color32 (255, 255, 255, 255), 200 * 200)));
			layers [i] = layer.AddComponent<ColorLayer> ();
			layers [i].default_color = new Color32 (255, 255, 255, 255);
		}
		area.head_color = layers [0];
		area.trunk_color = layers [1];
		// Without a drag, 30 frames leave pixel (100, 100) of both layers white.
		Engine.Run (30);
		foreach (ColorLayer layer in layers)
			Assert.Equal (new Color32 (255, 255, 255, 255), (Color32)layer.GetComponent<SpriteRenderer> ().sprite.texture.GetPixel (100, 100));

		// While the gun is held at (2.8, -4.7) over the layers, the area's red reaches both the
		// head and the trunk layer.
		TestScene.Grab (At (3, GROUND), At (2.8f, -4.7f));
		foreach (ColorLayer layer in layers)
			Assert.Equal (new Color32 (255, 0, 0, 255), (Color32)layer.GetComponent<SpriteRenderer> ().sprite.texture.GetPixel (100, 100));
		TestScene.Release ();
	}

	/// <summary>
	/// A sprite with a box collider and ClickObject, so TestScene.Tap at its position reaches it.
	/// </summary>
	static GameObject Clickable (string _name, float _x, float _y) {
		GameObject obj = TestScene.SpriteObject (_name, _x, _y);
		obj.AddComponent<BoxCollider2D> ();
		obj.AddComponent<ClickObject> ();
		return obj;
	}

	[Fact]
	public void HiddenCharactersAppearOnce () {
		Engine.Reset ();
		GameObject crow = TestScene.Prefab (TestScene.Character ("Crow", 0, 0));
		GameObject mole = TestScene.Prefab (TestScene.Character ("Mole", 0, 0));
		GameObject unicorn = TestScene.Prefab (TestScene.Character ("Unicorn", 0, 0));
		GameObject hole = Engine.MakePrefab (Clickable ("MoleHole", 0, 0));
		Engine.RegisterScene ("Farm", () => {
			GameObject cam = TestScene.MainCamera ();
			// The crow prop, mole zone and rainbow sun each reveal one hidden character; all three
			// share the camera's touch controller and effects list.
			CrowAppear crow_appear = Clickable ("CrowProp", 0, 2).AddComponent<CrowAppear> ();
			crow_appear.crow_character = crow;
			crow_appear.touch_controller = cam.GetComponent<TouchController> ();
			crow_appear.effects_list = cam.GetComponent<EffectsList> ();
			MoleAppearZone zone = TestScene.SpriteObject ("MoleZone", -5, -3, 4, 1).AddComponent<MoleAppearZone> ();
			zone.mole_character = mole;
			zone.mole_animated = hole;
			zone.touch_controller = crow_appear.touch_controller;
			zone.effects_list = crow_appear.effects_list;
			RainbowUnicornAppear rainbow = new GameObject ("Rainbow").AddComponent<RainbowUnicornAppear> ();
			rainbow.unicorn_character = unicorn;
			rainbow.touch_controller = crow_appear.touch_controller;
			rainbow.effects_list = crow_appear.effects_list;
			rainbow.animator = rainbow.gameObject.AddComponent<Animator> ();
			rainbow.sun_object = Clickable ("Sun", 5, 3).GetComponent<ClickObject> ();
		});
		SceneManager.LoadScene ("Farm");
		Engine.Run (2);
		// Tapping the prop reveals the crow; the run that follows gives the mole zone time to put
		// out a hole.
		TestScene.Tap (GameObject.Find ("CrowProp").transform.position);
		Engine.Run (31, 1f);
		// Tapping the hole and then the sun at (5, 3) bring out the mole and the unicorn.
		TestScene.Tap (GameObject.Find ("MoleHole(Clone)").transform.position);
		TestScene.Tap (At (5, 3));
		Engine.Step ();
		// Each character appears once, is marked to save, and has its name + "_founded" key set to
		// 1 in CalneNor.SavedData.
		foreach (string name in new[] { "Crow", "Mole", "Unicorn" }) {
			Assert.Equal (1, TestScene.Count (name));
			Assert.True (GameObject.Find (name).GetComponent<CharacterControl> ().GetIfSave ());
			Assert.Equal (1, CalneNor.SavedData.GetInt (name + "_founded", 0));
		}

		// After the reload the prop and the zone are gone, and tapping the sun no longer brings a
		// unicorn.
		SceneManager.LoadScene ("Farm");
		Engine.Run (2);
		Assert.Equal (0, TestScene.Count ("CrowProp"));
		Assert.Equal (0, TestScene.Count ("MoleZone"));
		TestScene.Tap (At (5, 3));
		Engine.Step ();
		Assert.Equal (0, TestScene.Count ("Unicorn"));
	}

	[Fact]
	public void PlatformCarriesRestingCharacters () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl cow = TestScene.Character ("Cow", 0, GROUND);
		CharacterControl hen = TestScene.Character ("Hen", 6, GROUND);
		GameObject platform = new GameObject ("Platform");
		platform.transform.position = At (0, GROUND);
		// A trigger box with PushObjects, at the cow's spot, acts as the platform.
		platform.AddComponent<BoxCollider2D> ().isTrigger = true;
		platform.AddComponent<PushObjects> ().this_transform = platform.transform;
		BoxCollider2D tail = cow.gameObject.AddComponent<BoxCollider2D> ();
		Engine.Run (2);
		// One of the cow's colliders leaves the platform; the other still rests on it.
		tail.offset = new Vector2 (0, 5);
		Engine.Step ();
		// Twenty steps of 0.1 move the platform 2 to the right; the resting cow goes with it to x
		// = 2, while the hen at x = 6, off the platform, stays.
		for (int i = 0; i < 20; i++) {
			platform.transform.position += At (0.1f, 0);
			Engine.Step ();
		}
		Near (At (2, GROUND), cow.transform.position);
		Near (At (6, GROUND), hen.transform.position);
	}

	[Fact]
	public void TutorialHandGoesFromFoodToCharacter () {
		Engine.Reset ();
		GameObject cam = TestScene.MainCamera ();
		Tutorial.has_eaten = false;
		Tutorial tutorial = new GameObject ("Tutorial").AddComponent<Tutorial> ();
		tutorial.main_camera = GameObject.Find ("CameraRig").GetComponent<CameraMovement> ();
		tutorial.touch_controller = cam.GetComponent<TouchController> ();
		tutorial.dorvara_hand = new GameObject ("Hand");
		tutorial.dorvara_hand.AddComponent<Animator> ();
		Engine.MakePrefab (tutorial.dorvara_hand);
		tutorial.factories_points = new CharacterControl[0];
		TestScene.Character ("Carrot", -2, GROUND, CharacterControl.object_type.FOOD);
		TestScene.Character ("Pig", 3, GROUND);
		// For 295 frames no hand is made; within the next 10 it appears on the carrot.
		Engine.Run (295);
		Assert.Equal (0, TestScene.Count ("Hand(Clone)"));
		Engine.Run (10);
		Near (At (-2, GROUND), GameObject.Find ("Hand(Clone)").transform.position);
		// 95 frames later it has moved on to the pig at (3, GROUND).
		Engine.Run (95);
		Near (At (3, GROUND), GameObject.Find ("Hand(Clone)").transform.position);
	}
}
