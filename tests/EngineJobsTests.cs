// The jobs of issue 2 that need nothing from the other issues, played through the game's own scripts on small scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineJobsTests {
	/// <summary>
	/// The camera stands 10 units behind the z-0 plane where Sprite places its objects, so
	/// Engine.WorldToScreen can map those world points onto the screen.
	/// </summary>
	static Camera Cam () {
		var cam = new GameObject ("Main Camera").AddComponent<Camera> ();
		cam.transform.position = new Vector3 (0, 0, -10);
		return cam;
	}

	/// <summary>
	/// The parent is set before the position, and transform.position is a world value, so the
	/// object lands at (_x, _y) whatever transform _parent has.
	/// </summary>
	static GameObject Sprite (string _name, float _x, float _y, float _w, float _h, Transform _parent = null) {
		var go = new GameObject (_name);
		if (_parent) {
			go.transform.parent = _parent;
		}
		go.transform.position = new Vector3 (_x, _y, 0);
		go.AddComponent<SpriteRenderer> ().sprite = Engine.BlankSprite (_w, _h, 10);
		return go;
	}

	/// <summary>
	/// The BoxCollider2D is added after the SpriteRenderer, so Unity sizes it to the 1 by 1 sprite,
	/// giving ClickObject a unit-square hit area centred on (_x, _y).
	/// </summary>
	static ClickObject Button (string _name, float _x, float _y = 0) {
		var go = Sprite (_name, _x, _y, 1, 1);
		go.AddComponent<BoxCollider2D> ();
		return go.AddComponent<ClickObject> ();
	}

	// The router is made first, so it sees each touch before the objects it hands it to.
	static TouchController Router () {
		return new GameObject ("TouchController").AddComponent<TouchController> ();
	}

	/// <summary>
	/// One step after the press lets the router see the touch begin, _hold further frames keep the
	/// finger down, and a step after the release lets it land; at 60 steps a second, _hold 30 is
	/// the half-second press used below.
	/// </summary>
	static void Tap (Vector3 _world, int _hold = 0) {
		Vector3 p = Engine.WorldToScreen (_world);
		Engine.TouchBegin (p.x, p.y);
		Engine.Step ();
		Engine.Run (_hold);
		Engine.TouchEnd ();
		Engine.Step ();
	}

	[Fact]
	public void DraggingTheBackgroundScrollsTheFarmWithInertiaWithinItsBounds () {
		Engine.Reset ();
		var router = Router ();
		var cam = Cam ();
		var mover = cam.gameObject.AddComponent<CameraMovement> ();
		mover.camera = cam;
		var ground = new GameObject ("Background").AddComponent<BoxCollider2D> ();
		ground.size = new Vector2 (1000, 100);
		// The router is told which collider counts as background and which CameraMovement a drag
		// on it moves; the layer and the mover each point at the other.
		router.background = ground;
		router.camera_controller = mover;
		var layer = new GameObject ("Hills").AddComponent<BackgroundLayer> ();
		layer.main_camera = mover;
		// The 200-wide child sprite under the layer; the expected layer position below uses this
		// 200.
		Sprite ("layer_width_cont", 0, 0, 200, 1, layer.transform);
		mover.backgrounds = new[] { layer };
		// The farm opens with the camera panning 20 units to the right.
		Engine.Step ();
		// Steps until the opening pan leaves STATE_MOVING_TO, capped at 600 frames so a pan that
		// never ends fails the next assert instead of hanging the test.
		for (int i = 0; i < 600 && mover.state == CameraMovement.STATE_MOVING_TO; i++) {
			Engine.Step ();
		}
		Assert.InRange (cam.transform.position.x, 19.9f, 20f);

		// w is the camera's view width in world units, so a drag of p pixels should move the
		// camera p * w / Screen.width.
		float w = mover.GetCameraWidth ();
		float x0 = cam.transform.position.x;
		Engine.TouchBegin (640, 360);
		Engine.Step ();
		Engine.TouchMove (540, 360);
		Engine.Step ();
		// Dragging 100 pixels left shows what lies 100 pixels to the right.
		Assert.Equal (x0 + 100 * w / Screen.width, cam.transform.position.x, 3);
		// left is how far the view's left edge lies past the farm's left edge at -90; the layer is
		// expected at -90 when left is 0 and to lag by (200 - w / 2) / 328 of left, 328 being the
		// span from -90 to 238, the right limit the long drag reaches below.
		float left = cam.transform.position.x - w / 2 + 90;
		Assert.Equal (-90 + left - (200 - w / 2) * left / 328, layer.transform.position.x, 3);
		Engine.TouchEnd ();
		Engine.Step ();
		// x1 is read one step after release; a larger x one step later shows the finger's leftward
		// motion carried on as rightward camera speed.
		float x1 = cam.transform.position.x;
		Engine.Step ();
		Assert.True (cam.transform.position.x > x1, "glides on after release");
		// 120 frames let the glide run out: ten more frames leave x unchanged, and the camera must
		// have travelled more than a unit past where the release left it.
		Engine.Run (120);
		float x2 = cam.transform.position.x;
		Engine.Run (10);
		Assert.Equal (x2, cam.transform.position.x);
		Assert.True (x2 > x1 + 1);

		// A finger held still after a drag holds the farm still.
		Engine.TouchBegin (640, 360);
		Engine.Step ();
		// The finger moves 40 pixels and then stays down; ten frames with no change prove a held
		// finger keeps no speed from the drag.
		Engine.TouchMove (600, 360);
		Engine.Step ();
		float x3 = cam.transform.position.x;
		Engine.Run (10);
		Assert.Equal (x3, cam.transform.position.x);
		Engine.TouchEnd ();
		Engine.Step ();

		// A long drag stops at the farm's left edge (-90), and the layer rests at its start.
		Engine.TouchBegin (640, 360);
		Engine.Step ();
		// 100000 pixels overshoots the farm, so the camera is clamped with its left edge exactly
		// on -90 and the layer sits at its start position.
		Engine.TouchMove (640 + 100000, 360);
		Engine.Step ();
		Assert.Equal (-90 + w / 2, cam.transform.position.x, 3);
		Assert.Equal (-90, layer.transform.position.x, 3);
		// The same overshoot the other way clamps the right edge on 238; 30 frames after release
		// show leftover speed does not push it past.
		Engine.TouchMove (640 - 100000, 360);
		Engine.Step ();
		Assert.Equal (238 - w / 2, cam.transform.position.x, 3);
		Engine.TouchEnd ();
		Engine.Run (30);
		Assert.Equal (238 - w / 2, cam.transform.position.x, 3);
	}

	[Fact]
	public void ACloudDriftsOffTheLayerAndComesBackOnTheOtherSide () {
		Engine.Reset ();
		var sky = new GameObject ("Sky");
		// The 20-wide child sets the width of the layer the cloud drifts across.
		Sprite ("layer_width_cont", 0, 0, 20, 1, sky.transform);
		var cloud = Sprite ("Cloud", 9, 3, 2, 1, sky.transform).AddComponent<CloudMovement> ();
		cloud.own_speed = true;
		cloud.speed = 5;
		cloud.appear_time = 0.5f;
		var rainbow = new GameObject ("Rainbow");
		cloud.object_to_disable = rainbow;
		// Past the edge (x 12) after 0.6 s, it waits 0.5 s before wrapping to -12.
		Engine.Run (60);
		Assert.InRange (cloud.transform.position.x, 13.9f, 14.1f);
		Assert.True (rainbow.activeSelf);
		// Ten more frames pass the 1.1 s mark, so it has wrapped to -12 and moved on a little at
		// the same height, and the rainbow is off.
		Engine.Run (10);
		Assert.InRange (cloud.transform.position.x, -12f, -11.5f);
		Assert.Equal (3, cloud.transform.position.y);
		Assert.False (rainbow.activeSelf);
	}

	[Fact]
	public void TappingAPropClicksItAndALongPressDoesNot () {
		Engine.Reset ();
		Router ();
		Cam ();
		// The soundtrack starts on the farm clip at volume 0.5; the jukebox, listening to the
		// radio through click_objects, swaps it.
		var music = new GameObject ("Soundtrack").AddComponent<AudioSource> ();
		music.clip = Engine.Clip ("farm", 60);
		music.volume = 0.5f;
		var radio = Button ("Radio", 0);
		radio.audio_source = radio.gameObject.AddComponent<AudioSource> ();
		radio.audio_clip = Engine.Clip ("click", 0.3f);
		var lamp = new GameObject ("Lamp");
		radio.object_to_disable = lamp;
		var jukebox = new GameObject ("Jukebox").AddComponent<ChangeSoundtrack> ();
		jukebox.click_objects = new[] { radio };
		jukebox.audio_clip = Engine.Clip ("party", 60);
		var mill = Button ("Windmill", 4);
		mill.play_animation_on_click = true;
		// Idle until the trigger play starts Turn, which returns to Idle when its 1 s ends, so 60
		// frames after the click the windmill is idle again.
		var turns = new RuntimeAnimatorController ();
		turns.AddState ("Idle", 1, true);
		turns.AddState ("Turn", 1);
		turns.AddTransition ("Idle", "Turn", "play");
		turns.AddExitTransition ("Turn", "Idle");
		mill.gameObject.AddComponent<Animator> ().runtimeAnimatorController = turns;
		// One frame before the first tap lets the scene's scripts start.
		Engine.Step ();

		// A 3-frame press counts as a click: the radio plays its click sound, the lamp goes off
		// and the soundtrack switches to the party clip at volume 0.8.
		Tap (Vector3.zero, 3);
		Assert.Equal (ClickObject.STATE_CLICKED, radio.state);
		Assert.False (lamp.activeSelf);
		Assert.True (radio.audio_source.isPlaying);
		Assert.Equal ("party", music.clip.name);
		Assert.Equal (0.8f, music.volume);
		Assert.True (music.isPlaying);

		// Other scripts hand a clicked prop back; a press of half a second is no click but still toggles.
		radio.state = ClickObject.STATE_ENABLED;
		// After the 30-frame press the radio stays enabled, yet the lamp and the farm soundtrack
		// at 0.5 come back.
		Tap (Vector3.zero, 30);
		Assert.Equal (ClickObject.STATE_ENABLED, radio.state);
		Assert.True (lamp.activeSelf);
		Assert.Equal ("farm", music.clip.name);
		Assert.Equal (0.5f, music.volume);

		// With no hold given, the press lasts a single frame.
		Tap (new Vector3 (4, 0, 0));
		Assert.Equal (ClickObject.STATE_CLICKED, mill.state);
		Assert.True (mill.PlayingAnimation ("Turn"));
		Engine.Run (60);
		Assert.True (mill.PlayingAnimation ("Idle"));
	}

	[Fact]
	public void EachOfSeveralQuickTapsInARowClicks () {
		Engine.Reset ();
		Router ();
		Cam ();
		var gift = Button ("Gift", 0);
		Engine.Step ();
		// Eight 5-frame presses a second apart; each must leave the gift in STATE_CLICKED.
		for (int i = 0; i < 8; i++) {
			Tap (Vector3.zero, 5);
			Assert.Equal (ClickObject.STATE_CLICKED, gift.state);
			Engine.Run (60);
		}
	}

	[Fact]
	public void GoToSceneFadesOutLoadsWithTheLoaderAndKeepsTheSoundtrack () {
		Engine.Reset ();
		// Loading Market builds a Stall object, whose appearance ends the wait loop below.
		Engine.RegisterScene ("Market", () => new GameObject ("Stall"));
		var track = new GameObject ("Soundtrack");
		track.AddComponent<AudioSource> ().clip = Engine.Clip ("farm", 60);
		Engine.MakePrefab (track);
		var go = new GameObject ("Transition");
		// FadeOut, entered from any state by its trigger, lasts 0.5 s and calls OnFadeCompleted at
		// its end, then falls through to Loading, which calls ChangeSprite at 0.1 s until the End
		// trigger; End lasts 0.5 s and then calls AllowSceneActivation.
		var fade = new RuntimeAnimatorController ();
		fade.AddState ("Idle", 1, true);
		fade.AddState ("FadeOut", 0.5f);
		fade.AddState ("Loading", 0.1f, true);
		fade.AddState ("End", 0.5f);
		fade.AddTransition ("Any", "FadeOut", "FadeOut");
		fade.AddEvent ("FadeOut", 0.5f, "OnFadeCompleted");
		fade.AddExitTransition ("FadeOut", "Loading");
		fade.AddEvent ("Loading", 0.1f, "ChangeSprite");
		fade.AddTransition ("Loading", "End", "End");
		fade.AddEvent ("End", 0.5f, "AllowSceneActivation");
		go.AddComponent<Animator> ().runtimeAnimatorController = fade;
		var transition = go.AddComponent<SceneTransition> ();
		transition.image = new GameObject ("Loader").AddComponent<Image> ();
		transition.loader_sprites = new[] { Engine.BlankSprite (1, 1, 1), Engine.BlankSprite (1, 1, 1), Engine.BlankSprite (1, 1, 1) };
		transition.audio_source = go.AddComponent<AudioSource> ();
		transition.soundtrack_prefab = track;
		// After the first frame a Soundtrack object exists; music keeps it so the end can check
		// that this very object outlives the switch and stays the only one.
		Engine.Step ();
		var music = GameObject.Find ("Soundtrack");
		Assert.True (music != null);

		// A UI button with its argument set.
		Engine.Press (go, "GoToScene", "Market");
		var shown = new List<int> ();
		int frames = 0;
		// Steps until the Stall appears, up to 300 frames, logging each change of the loader image
		// as its index in loader_sprites, where IndexOf gives -1 for an image not among them.
		for (; frames < 300 && GameObject.Find ("Stall") == null; frames++) {
			Engine.Step ();
			// Unity's bool test on a destroyed component is false, so reads stop once the
			// transition goes with the old scene.
			if (transition) {
				int i = Array.IndexOf (transition.loader_sprites, transition.image.sprite);
				if (shown.Count == 0 || shown.Last () != i) {
					shown.Add (i);
				}
			}
		}
		// Half a second of fade, the loader while loading, then half a second of its end before the switch.
		Assert.InRange (frames, 60, 90);
		// The image shows no loader sprite at first, then each of the three once, in order.
		Assert.Equal (new[] { -1, 0, 1, 2 }, shown);
		Assert.True (transition == null);
		Assert.Same (music, GameObject.Find ("Soundtrack"));
		Assert.Equal (1, TestScene.Count ("Soundtrack"));
		Assert.True (music.GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void ALocalSoundPlaysOnlyInsideTheCamera () {
		Engine.Reset ();
		var cam = Cam ();
		var mover = cam.gameObject.AddComponent<CameraMovement> ();
		mover.camera = cam;
		mover.backgrounds = new BackgroundLayer[0];
		var sounds = new GameObject ("SoundManager").AddComponent<SoundManager> ();
		sounds.camera_movement = mover;
		sounds.audio_source = sounds.gameObject.AddComponent<AudioSource> ();
		Engine.Step ();
		// Far and Near sit 12 and 8 units right of the camera's start; only the near one lies
		// inside the view, so only its moo starts the shared audio_source.
		var far = new GameObject ("Far");
		far.transform.position = new Vector3 (12, 0, 0);
		var near = new GameObject ("Near");
		near.transform.position = new Vector3 (8, 0, 0);
		sounds.PlayLocalSound (Engine.Clip ("moo", 1), far.transform);
		Assert.False (sounds.audio_source.isPlaying);
		sounds.PlayLocalSound (Engine.Clip ("moo", 1), near.transform);
		Assert.True (sounds.audio_source.isPlaying);
	}

	[Fact]
	public void PaintFactoryFadesToThePressedColourAndTheGunPaintsACircle () {
		Engine.Reset ();
		Router ();
		Cam ();
		var factory = new GameObject ("PaintFactory").AddComponent<PaintFactory> ();
		// The factory starts red; the pressed colour button sets the colour that the tank, gun and
		// spray fade to within 15 frames.
		factory.color_red = new Color32 (255, 0, 0, 255);
		factory.color_blue = new Color32 (0, 0, 255, 255);
		factory.color_green = new Color32 (0, 255, 0, 255);
		factory.button_red = Button ("Red", -6, -3);
		factory.button_yellow = Button ("Yellow", -4, -3);
		factory.button_blue = Button ("Blue", -2, -3);
		factory.button_green = Button ("Green", 0, -3);
		factory.button_orange = Button ("Orange", 2, -3);
		factory.button_purple = Button ("Purple", 4, -3);
		factory.paint_gun_color = Sprite ("GunColor", 5, 3, 1, 1).GetComponent<SpriteRenderer> ();
		factory.factory_color = Sprite ("Tank", 6, 3, 1, 1).GetComponent<SpriteRenderer> ();
		factory.particles = new GameObject ("Spray").AddComponent<ParticleSystem> ();
		var nozzle = new GameObject ("Nozzle");
		nozzle.transform.position = new Vector3 (-1.2f, 1.8f, 0);
		var gun = nozzle.AddComponent<PaintGunArea> ();
		factory.paint_gun = gun;
		var truck = new GameObject ("Truck");
		truck.transform.position = new Vector3 (0, 3, 0);
		// The texture's rows are 400 pixels long, which the pattern below indexes by i % 400.
		var texture = (truck.AddComponent<SpriteRenderer> ().sprite = Engine.BlankSprite (4, 4)).texture;
		var pixels = texture.GetPixels32 ();
		// The truck's shape is its left half and a strip at its right edge; the rest is transparent.
		for (int i = 0; i < pixels.Length; i++) {
			// Columns 0 to 199 and 390 to 399 of every row are opaque, the rest fully transparent.
			pixels [i] = i % 400 < 200 || i % 400 >= 390 ? new Color32 (1, 1, 1, 255) : new Color32 (0, 0, 0, 0);
		}
		texture.SetPixels32 (pixels);
		var white = new Color32 (255, 255, 255, 255);
		var layer = truck.AddComponent<ColorLayer> ();
		layer.default_color = white;
		// The one ColorLayer serves as both head and trunk colour.
		gun.head_color = gun.trunk_color = layer;
		gun.paint_gun = new GameObject ("Gun").AddComponent<CharacterControl> ();
		// A disabled component gets no Update, so it runs no per-frame code of its own; the test
		// sets its state by hand.
		gun.paint_gun.enabled = false;
		Engine.Run (15);
		Assert.Equal (factory.color_red, (Color32)factory.factory_color.color);

		Tap (factory.button_blue.transform.position);
		Engine.Run (15);
		Assert.Equal (factory.color_blue, (Color32)factory.factory_color.color);
		Assert.Equal (factory.color_blue, (Color32)factory.paint_gun_color.color);
		Assert.Equal (factory.color_blue, (Color32)factory.particles.main.startColor.color);

		// Dragging the gun 0.8 units in from the truck's corner paints a disc of 150 pixels around pixel (150, 150).
		gun.paint_gun.state = CharacterControl.STATE_DRAGGING;
		Engine.Run (2);
		// Inside the disc, pixels in the opaque half take blue; (250, 150) lies in the transparent
		// middle and keeps alpha 0; (150, 350) is outside the disc and shows the layer's white
		// default rather than the texture's near-black.
		Assert.Equal ((Color)factory.color_blue, texture.GetPixel (150, 150));
		Assert.Equal ((Color)factory.color_blue, texture.GetPixel (10, 150));
		Assert.Equal (0, texture.GetPixel (250, 150).a);
		Assert.Equal ((Color)white, texture.GetPixel (150, 350));

		// A disc at pixel (30, 150) is cut at the left edge and paints nothing at the right.
		nozzle.transform.position = new Vector3 (-1.84f, 1.8f, 0);
		Engine.Run (2);
		// The disc around column 30 reaches column 0 but must not wrap round into the opaque strip
		// at 390 to 399.
		Assert.Equal ((Color)factory.color_blue, texture.GetPixel (0, 150));
		Assert.Equal ((Color)white, texture.GetPixel (399, 150));
	}

	[Fact]
	public void AnInvertedMaskImageDrawsOutsideTheMaskAndLeavesItsMaterialAsItWas () {
		Engine.Reset ();
		var image = new GameObject ("Hole").AddComponent<InvertedMaskImage> ();
		// materialForRendering is the material drawn with, comparing NotEqual so the image draws
		// outside the mask; the image's own material keeps _StencilComp at 0.
		Assert.Equal ((int)UnityEngine.Rendering.CompareFunction.NotEqual, image.materialForRendering.GetInt ("_StencilComp"));
		Assert.Equal (0, image.material.GetInt ("_StencilComp"));
	}

	[Fact]
	public void ATapOnUpRaisesTheGarageLiftToTheTopAndATapOnDownBringsItBack () {
		Engine.Reset ();
		Router ();
		Cam ();
		var up = Button ("Up", -4);
		var down = Button ("Down", 4);
		var lift = new GameObject ("Garage");
		lift.AddComponent<Animator> ();
		var garage = lift.AddComponent<GarageLevels> ();
		garage.up_button = up;
		garage.down_button = down;
		garage.level_base = new GameObject ("Base");
		garage.level_ground = new GameObject ("Platform");
		garage.level_right = new GameObject ("RightArm");
		garage.level_left = new GameObject ("LeftArm");
		// Platform and both arms start at y -2; the base keeps its default position.
		foreach (var part in new[] { garage.level_ground, garage.level_right, garage.level_left }) {
			part.transform.position = new Vector3 (0, -2, 0);
		}
		Engine.Step ();
		Tap (up.transform.position);
		Engine.Run (60);
		// 2 units a second up to 1.5 above the start, the arms halfway, turning 50 degrees a second apart.
		Assert.InRange (garage.level_ground.transform.position.y, -0.5f, -0.45f);
		Assert.InRange (garage.level_right.transform.position.y, -1.25f, -1.2f);
		Assert.Equal (GarageLevels.STATE_UP, garage.state);
		// eulerAngles reads in 0 to 360, so the left arm's equal opposite turn appears as 360
		// minus the right arm's angle.
		float turned = garage.level_right.transform.eulerAngles.z;
		Assert.InRange (turned, 36, 40);
		Assert.Equal (360 - turned, garage.level_left.transform.eulerAngles.z, 2);

		// The up button is enabled again once the climb is done.
		Assert.Equal (ClickObject.STATE_ENABLED, up.state);

		Tap (down.transform.position);
		Engine.Run (60);
		Assert.InRange (garage.level_ground.transform.position.y, -2.04f, -2f);
		Assert.InRange (garage.level_left.transform.position.y, -2.02f, -2f);
		Assert.Equal (GarageLevels.STATE_GROUND, garage.state);
		// Back at ground the right arm's angle is near 0, which reads just under 360 when slightly
		// negative.
		Assert.True (garage.level_right.transform.eulerAngles.z < 2 || garage.level_right.transform.eulerAngles.z > 358);
	}

	[Fact]
	public void WaterWavesBobsSpinsAndFollows () {
		Engine.Reset ();
		var water = new GameObject ("Water");
		var filter = water.AddComponent<MeshFilter> ();
		water.AddComponent<MeshRenderer> ();
		var sim = water.AddComponent<WaterSimulation> ();
		sim.water_width = 10;
		sim.water_height = 2;
		sim.wave_height = 0.2f;
		sim.wave_speed = 3;
		sim.wave_frequency = 0.1f;
		var pond = new GameObject ("Pond").AddComponent<WaterGround> ();
		pond.transform.position = new Vector3 (1, 1, 0);
		pond.speed = 2;
		pond.wave_height = 0.5f;
		var wheel = new GameObject ("Wheel").AddComponent<RotateAround> ();
		wheel.rotation_speed = -90;
		var duck = new GameObject ("Duck").AddComponent<FollowObject> ();
		duck.this_transform = duck.transform;
		duck.other_transform = pond.transform;
		Engine.Run (30);
		// Vertex 5 should stand at the 2-unit height plus a wave whose phase is 5 times
		// wave_frequency, while vertex 205 stays flat at 0.
		float t = Time.time;
		// mesh.vertices returns a copy, so verts keeps this frame's values and the check after the
		// next step compares old against new.
		Vector3[] verts = filter.mesh.vertices;
		Assert.Equal (2 + 0.2f * Mathf.Sin (t * 3 + 5 * 0.1f), verts [5].y, 4);
		Assert.Equal (0, verts [205].y);
		Assert.Equal (1 + 0.5f * Mathf.Sin (t * 2), pond.transform.position.y, 4);
		// -90 degrees a second for 30 frames (0.5 s) gives -45, which reads as 315.
		Assert.Equal (315, wheel.transform.eulerAngles.z, 2);
		Assert.Equal (pond.transform.position, duck.transform.position);
		Engine.Step ();
		Assert.NotEqual (verts [5].y, filter.mesh.vertices [5].y);
	}

	[Fact]
	public void EmptiedEffectsGoAndTheBubbleFollowsItsMasterUntilItLeaves () {
		Engine.Reset ();
		var smoke = new GameObject ("Smoke");
		// Smoke keeps one child, so it stays; confetti goes after its 0.5 s play time although its
		// child Paper remains.
		smoke.AddComponent<DestroyWhenEmpty> ();
		var puff = new GameObject ("Puff");
		puff.transform.parent = smoke.transform;
		var confetti = new GameObject ("Confetti").AddComponent<DestroyWhenEmpty> ();
		confetti.destroy_after_time = true;
		confetti.play_time = 0.5f;
		new GameObject ("Paper").transform.parent = confetti.transform;
		var cow = new GameObject ("Cow");
		cow.transform.position = new Vector3 (3, 1, 0);
		var bubble = Sprite ("Bubble", 0, 0, 1, 1).AddComponent<ThinkingBubble> ();
		var pop = new RuntimeAnimatorController ();
		pop.AddState ("Idle", 1, true);
		pop.AddState ("Out", 0.2f);
		pop.AddTransition ("Any", "Out", "bubble_out");
		pop.AddEvent ("Out", 0.2f, "OnExit");
		bubble.animator = bubble.gameObject.AddComponent<Animator> ();
		bubble.animator.runtimeAnimatorController = pop;
		bubble.icon = bubble.GetComponent<SpriteRenderer> ();
		// The bubble keeps an offset of (-2.5, 0.8) from the cow: (3, 1) gives (0.5, 1.8), and (6,
		// 2) later gives (3.5, 2.8).
		bubble.SetMasterObject (cow);
		Engine.Run (2);
		Assert.True (smoke != null);
		Assert.Equal (new Vector3 (0.5f, 1.8f, 0), bubble.transform.position);

		// Destroy takes effect at the end of the frame, so the check waits two frames.
		UnityEngine.Object.Destroy (puff);
		cow.transform.position = new Vector3 (6, 2, 0);
		Engine.Run (2);
		Assert.True (smoke == null);
		Assert.Equal (new Vector3 (3.5f, 2.8f, 0), bubble.transform.position);
		// With the cow gone the bubble stays where it last was.
		UnityEngine.Object.Destroy (cow);
		Engine.Run (30);
		Assert.True (confetti == null);
		Assert.Equal (new Vector3 (3.5f, 2.8f, 0), bubble.transform.position);
		// After 4 seconds it pops (0.2 s) and leaves.
		Engine.Run (200);
		Assert.True (bubble != null);
		Engine.Run (20);
		Assert.True (bubble == null);
	}
}
