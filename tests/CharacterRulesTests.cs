/*
 * Each test starts from Engine.Reset and TestScene.MainCamera, places characters at points made by
 * At, runs two frames, and then drives touches through TestScene.Drag, Grab and Release or the raw
 * Engine touch calls. Checks read CharacterControl.state, compare positions with Near, and ask
 * drop targets what they hold through GetCharacterObject and GetHatObject. The frame counts passed
 * to Engine.Run set how long a fall or a settle has before each check, so shortening them can fail
 * a test without any rule changing.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static TestScene;
using type = CharacterControl.object_type;

// The refusals and alternatives of CharacterControl's rules: touches it must not take, drop targets that say no,
// the ground under it, Reset, and produce the market doesn't ask for.
public class CharacterRulesTests {
	/// <summary>
	/// Height of open floor: every fall here that meets nothing else ends at this y.
	/// </summary>
	const float GROUND = Config.GROUND_LEVEL;

	[Fact]
	public void TouchesRefused () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl cow = TestScene.Character ("Cow", 0, GROUND);
		CharacterControl pig = TestScene.Character ("Pig", 4, GROUND);
		// With interaction off, a drag starting on the pig must leave it resting where it stood
		// instead of lifting it to (4, 2).
		pig.SetInteractive (false);
		Engine.Run (2);
		TestScene.Drag (At (4, GROUND), At (4, 2));
		Assert.Equal (CharacterControl.STATE_RESTING, pig.state);
		Near (At (4, GROUND), pig.transform.position);

		// A second finger on the dragged cow neither takes it over nor drops it.
		TestScene.Grab (At (0, GROUND), At (3, 1));
		// Finger 1 begins on the cow's current spot (3, 1) while the Grab above is still held,
		// then moves far off to (-3, -2).
		Vector3 a = Engine.WorldToScreen (At (3, 1)), b = Engine.WorldToScreen (At (-3, -2));
		Engine.TouchBegin (a.x, a.y, 1);
		// One step between begin and move so the two arrive in separate frames.
		Engine.Step ();
		Engine.TouchMove (b.x, b.y, 1);
		Engine.Run (30);
		// Ending finger 1 does not drop the cow either: it stays dragging at (3, 1), the Grab's
		// point.
		Engine.TouchEnd (1);
		Engine.Run (2);
		Assert.Equal (CharacterControl.STATE_DRAGGING, cow.state);
		Near (At (3, 1), cow.transform.position);
		// Only releasing the Grab's own touch lets the cow fall.
		TestScene.Release ();
		Assert.Equal (CharacterControl.STATE_FALLING, cow.state);
	}

	[Fact]
	public void DropTargetsThatSayNo () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl snap = TestScene.Character ("Snap", 6, GROUND, type.SNAP_POINT);
		CharacterControl cow = TestScene.Character ("Cow", 0, GROUND);
		CharacterControl pig = TestScene.Character ("Pig", 2, GROUND);
		CharacterControl carrot = TestScene.Character ("Carrot", -8, GROUND, type.FOOD);
		Engine.Run (2);
		// The cow goes onto the snap point first, so the snap point already holds it when the pig
		// arrives.
		TestScene.Drag (At (0, GROUND), At (6, GROUND));
		// The snap point holds the cow already: the pig falls beside it.
		TestScene.Drag (At (2, GROUND), At (6, -3.5f));
		Assert.Equal (CharacterControl.STATE_FALLING, pig.state);
		Engine.Run (60);
		Assert.Equal (cow, snap.GetCharacterObject ());
		Assert.Equal (CharacterControl.STATE_GRABBED, cow.state);
		// After 60 frames the pig stands on the ground at the snap point's x, while the snap point
		// still reports the cow.
		Near (At (6, GROUND), pig.transform.position);

		// Food dropped farther than EAT_DISTANCE from both is not eaten.
		TestScene.Drag (At (-8, GROUND), At (6 - Config.EAT_DISTANCE - 0.2f, GROUND));
		Engine.Run (30);
		Assert.Equal (1, TestScene.Count ("Carrot"));
		Assert.Equal (CharacterControl.STATE_RESTING, carrot.state);
	}

	[Fact]
	public void StackFreedTakesAgain () {
		Engine.Reset ();
		TestScene.MainCamera ();
		CharacterControl horse = TestScene.Character ("Horse", -3, GROUND);
		CharacterControl chick = TestScene.Character ("Chick", -6, GROUND, type.CHARACTER, 0.5f, 0.5f);
		chick.stackable = true;
		// The chick is set to z = -1; the check after it falls back shows that z is kept.
		chick.transform.position = new Vector3 (-6, GROUND, -1);
		Engine.Run (2);
		// Dropped at (-3, -4.2), over the horse at x = -3, the chick lands on the horse's back.
		TestScene.Drag (At (-6, GROUND), At (-3, -4.2f));
		Engine.Run (30);
		Assert.Equal (chick, horse.GetCharacterObject ());
		// The drag starts at y = -3.75, where a chick stacked on a character rests, so it lifts
		// the chick and not the horse; the horse reports nothing held right after.
		TestScene.Drag (At (-3, -3.75f), At (-6, 0));
		Assert.Null (horse.GetCharacterObject ());
		Engine.Run (60);
		Near (new Vector3 (-6, GROUND, -1), chick.transform.position);
		// The same drop is taken again, so freeing the stack left the horse able to hold a
		// character.
		TestScene.Drag (At (-6, GROUND), At (-3, -4.2f));
		Assert.Equal (chick, horse.GetCharacterObject ());
	}

	[Fact]
	public void GroundUnderneathAndReset () {
		Engine.Reset ();
		TestScene.MainCamera ();
		GameObject table = new GameObject ("Table");
		table.transform.position = At (0, -3.5f);
		// The box is 2 wide and 1 high around (0, -3.5), so its top is at y = -3 from x = -1 to 1.
		table.AddComponent<BoxCollider2D> ().size = new Vector2 (2, 1);
		CharacterControl cow = TestScene.Character ("Cow", 4, GROUND);
		CharacterControl hat = TestScene.Character ("Hat", -4, GROUND, type.HAT);
		hat.transform.position = new Vector3 (-4, GROUND, -1);
		Engine.Run (2);
		// Dropped from (0, 0), the cow comes down on the table, not on the floor.
		TestScene.Drag (At (4, GROUND), At (0, 0));
		Engine.Run (60);
		Near (At (0, -3), cow.transform.position);
		// While the table stands, checking for ground keeps the cow resting.
		cow.CheckIfTheresGround (false);
		Assert.Equal (CharacterControl.STATE_RESTING, cow.state);
		Object.Destroy (table);
		// One step lets the destroyed table leave the scene before the next check.
		Engine.Step ();
		cow.CheckIfTheresGround (false);
		Assert.Equal (CharacterControl.STATE_FALLING, cow.state);
		Engine.Run (60);
		Near (At (0, GROUND), cow.transform.position);

		// Reset (false) frees the worn hat where it is, Reset (true) lets it fall.
		TestScene.Drag (At (-4, GROUND), At (0, -4.2f));
		Assert.Equal (hat, cow.GetHatObject ());
		// The cow is moved away after Reset (false) to show the hat no longer rides along.
		hat.Reset (false);
		cow.transform.position = At (3, GROUND);
		Engine.Run (30);
		Assert.Null (cow.GetHatObject ());
		Assert.Equal (CharacterControl.STATE_RESTING, hat.state);
		// Without a fall the hat stays in the air at (0, -4.2) where it was worn, z still -1.
		Near (new Vector3 (0, -4.2f, -1), hat.transform.position);
		hat.Reset (true);
		Engine.Run (60);
		Near (new Vector3 (0, GROUND, -1), hat.transform.position);
	}

	[Fact]
	public void MarketCountsOnlyWhatItAsks () {
		Engine.Reset ();
		TestScene.MainCamera ();
		Market market = TestScene.Location ("MARKET", 0, -3, 4, 4).AddComponent<Market> ();
		market.text = new GameObject ("Count").AddComponent<TextMeshPro> ();
		market.rez_icon = TestScene.SpriteObject ("Icon", 0, 0);
		market.arrow = new GameObject ("Arrow");
		market.spring = new GameObject ("Spring");
		market.resources = new GameObject[2];
		for (int i = 0; i < 2; i++)
			market.resources [i] = TestScene.Prefab (TestScene.Character (i == 0 ? "Corn" : "Egg", 0, 0, type.FOOD));
		Object.Instantiate (market.resources [0], At (-5, GROUND), Quaternion.identity);
		Object.Instantiate (market.resources [1], At (-7, GROUND), Quaternion.identity);
		Engine.Run (2);
		// Corn on the scale leaves the count at 2 and the market above -3.15, unlike the counted
		// egg in MarketChallenge, which pulls it below -3.35.
		TestScene.Drag (At (-5, GROUND), At (-1, -2.5f));
		Engine.Run (130);
		Assert.Equal ("2", market.text.text);
		Assert.True (market.transform.position.y > -3.15f);

		// The egg counts while on the scale, and no longer once dragged away.
		TestScene.Drag (At (-7, GROUND), At (1, -2.5f));
		// One step is enough for the egg on the scale to lower the count to 1.
		Engine.Step ();
		Assert.Equal ("1", market.text.text);
		// The drag starts half a unit above the market's current y, where the egg lies on the
		// scale; taking it off restores 2 at once.
		TestScene.Drag (At (1, market.transform.position.y + 0.5f), At (6, 0));
		Assert.Equal ("2", market.text.text);
	}
}
