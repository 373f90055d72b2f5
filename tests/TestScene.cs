using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Small scene builders shared by the tests: the camera with the scene's lists, locations, draggable objects and touches.
public static class TestScene {
	// Main camera at (0, 0, -10) with TouchController, EffectsList, LocationsList and SoundManager as in the game: every
	// AudioClip of the SoundManager is a clip named after its field, every GameObject of the EffectsList an empty prefab
	// named after its field. CameraMovement sits on a rig of its own, so the view stays put. The background, a 400 x 40
	// trigger named "Background_Cont", is the MAIN_GROUND location and TouchController.background.
	public static GameObject MainCamera () {
		GameObject cam = new GameObject ("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3 (0, 0, -10);
		Camera camera = cam.AddComponent<Camera> ();
		CameraMovement movement = new GameObject ("CameraRig").AddComponent<CameraMovement> ();
		movement.camera = camera;
		movement.backgrounds = new BackgroundLayer[0];
		SoundManager sound = cam.AddComponent<SoundManager> ();
		sound.audio_source = cam.AddComponent<AudioSource> ();
		sound.camera_movement = movement;
		foreach (FieldInfo f in typeof (SoundManager).GetFields ().Where (f => f.FieldType == typeof (AudioClip)))
			f.SetValue (sound, Engine.Clip (f.Name, 0.5f));
		EffectsList effects = cam.AddComponent<EffectsList> ();
		foreach (FieldInfo f in typeof (EffectsList).GetFields ().Where (f => f.FieldType == typeof (GameObject)))
			f.SetValue (effects, Engine.MakePrefab (new GameObject (f.Name)));
		effects.sound_manager = sound;
		effects.hot_shader = new Material { name = "hot" };
		cam.AddComponent<LocationsList> ();
		TouchController touch = cam.AddComponent<TouchController> ();
		touch.camera_controller = movement;
		GameObject background = Location ("MAIN_GROUND", 0, 0, 400, 40);
		background.name = "Background_Cont";
		background.transform.position = new Vector3 (0, 0, 10);
		touch.background = background.GetComponent<Collider2D> ();
		return cam;
	}

	// A trigger box set as the LocationsList field of that name.
	public static GameObject Location (string _field, float _x, float _y, float _width, float _height) {
		GameObject location = new GameObject (_field);
		location.transform.position = new Vector3 (_x, _y, 0);
		BoxCollider2D box = location.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (_width, _height);
		box.isTrigger = true;
		typeof (LocationsList).GetField (_field).SetValue (Camera.main.GetComponent<LocationsList> (), location);
		return location;
	}

	// An object with a blank sprite, a box collider of the sprite's size and a CharacterControl.
	public static CharacterControl Character (string _name, float _x, float _y, CharacterControl.object_type _type = CharacterControl.object_type.CHARACTER, float _width = 1, float _height = 1) {
		GameObject obj = SpriteObject (_name, _x, _y, _width, _height);
		obj.AddComponent<BoxCollider2D> ();
		CharacterControl control = obj.AddComponent<CharacterControl> ();
		control.type = _type;
		return control;
	}

	public static GameObject SpriteObject (string _name, float _x, float _y, float _width = 1, float _height = 1) {
		GameObject obj = new GameObject (_name);
		obj.transform.position = new Vector3 (_x, _y, 0);
		obj.AddComponent<SpriteRenderer> ().sprite = Engine.BlankSprite (_width, _height);
		return obj;
	}

	public static GameObject Prefab (Component _component) {
		return Engine.MakePrefab (_component.gameObject);
	}

	// Live objects of that name (Instantiate names copies "name(Clone)").
	public static int Count (string _name) {
		return UnityEngine.Object.FindObjectsOfType<GameObject> ().Count (g => g.name == _name);
	}

	// Touches _from, moves the finger to _to and holds it there for _frames frames.
	public static void Grab (Vector3 _from, Vector3 _to, int _frames = 30) {
		Vector3 a = Engine.WorldToScreen (_from), b = Engine.WorldToScreen (_to);
		Engine.TouchBegin (a.x, a.y);
		Engine.Step ();
		Engine.TouchMove (b.x, b.y);
		Engine.Run (_frames);
	}

	public static void Release () {
		Engine.TouchEnd ();
		Engine.Step ();
	}

	public static void Drag (Vector3 _from, Vector3 _to, int _frames = 30) {
		Grab (_from, _to, _frames);
		Release ();
	}

	public static void Tap (Vector3 _at) {
		Vector3 a = Engine.WorldToScreen (_at);
		Engine.TouchBegin (a.x, a.y);
		Engine.Step ();
		Release ();
	}

	public static Vector3 At (float _x, float _y) {
		return new Vector3 (_x, _y, 0);
	}

	public static void Near (Vector3 _expected, Vector3 _actual, float _delta = 0.01f) {
		Assert.True (Vector3.Distance (_expected, _actual) < _delta, "expected " + _expected + ", was " + _actual);
	}
}
