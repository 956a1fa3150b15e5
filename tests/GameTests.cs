/*
 * Drives the game end to end with xUnit. Each test starts from a state the constructor resets,
 * loads scene 0, feeds commands through Program.Run and advances the engine in fixed 1/30 s steps.
 * It then checks labels, the open dialog list, PlayerPrefs and the lines captured from the
 * console. Saved progress is planted first as PlayerPrefs keys, with dates stored as
 * DateTime.ToBinary strings counted back from now. PlayerPrefs, the dialog list, the engine's
 * scenes and Console output are all static, so the assembly turns off test parallelization to keep
 * tests from seeing each other's state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, then the rules they rest on: each loads the example's
/// scene 0 with fresh PlayerPrefs, types the player's commands and steps frames of 1/30 s.
/// </summary>
public class GameTests {
	/// <summary>
	/// Receives everything written to Console, which is where the ad, browser, share, bgm and
	/// notification lines are read from.
	/// </summary>
	readonly StringWriter printed = new StringWriter ();

	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each one and clears the
	/// static state the previous test left behind.
	/// </summary>
	public GameTests () {
		// The Chinese texts, whatever the machine's language.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Set again for each test, so `printed` only holds output from the current test.
		Console.SetOut (printed);
		// PlayerPrefs reads its file only the first time it is used in the process, so deleting
		// the file alone would not reset it; the DeleteAll below clears the dictionary already in
		// memory.
		File.Delete ("PlayerPrefs.txt");
		File.Delete ("Player.log");
		PlayerPrefs.DeleteAll ();
		DialogManager.Instance.open.Clear ();
		// The scene list is static and outlives each test, so Scene.Build is registered once and
		// stays at index 0.
		if (Engine.scenes.Count == 0) {
			Engine.scenes.Add (Scene.Build);
		}
	}

	/// <summary>
	/// The 0.1 s of frames lets the scene's start-up run before anything is checked.
	/// </summary>
	static void Start () {
		Engine.Load (0);
		Frames (0.1f);
	}

	/// <summary>
	/// Loops while i &lt; seconds * 30. For example, Frames(3) steps 90 times and Frames(44) steps
	/// 1320 times.
	/// </summary>
	static void Frames (float seconds) {
		for (int i = 0; i < seconds * 30; i++) {
			Engine.Step (1 / 30f);
		}
	}

	/// <summary>
	/// Each command goes to Program.Run in the order given, with no frames stepped between them.
	/// </summary>
	static void Type (params string[] commands) {
		foreach (string command in commands) {
			Program.Run (command);
		}
	}

	static string Text (string name) {
		return GameObject.Find (name).GetComponent<Text> ().text;
	}

	/// <summary>
	/// The last entry of the open list is the dialog on top; Linq's Last throws if no dialog is
	/// open.
	/// </summary>
	static string TopDialog { get { return DialogManager.Instance.open.Last ().text; } }

	static Transform Pet { get { return GameObject.Find ("Player").transform; } }

	static AppManager.STATE State { get { return UnityEngine.Object.FindObjectOfType<AppManager> ().state; } }

	/// <summary>
	/// Backdates by a fractional number of days, so 3.5 puts the stored moment 84 hours before now.
	/// </summary>
	static void DaysAgo (string key, double days) {
		PlayerPrefs.SetString (key, DateTime.Now.AddDays (-days).ToBinary ().ToString ());
	}

	/// <summary>
	/// A pet that an earlier start saved, first saved that many days ago.
	/// </summary>
	static void SavedPet (double days) {
		PlayerPrefs.SetInt ("firstBootFlag", 1);
		PlayerPrefs.SetInt ("playerType", 1);
		PlayerPrefs.SetString ("playerName", "Kurako");
		DaysAgo ("firstSaveDate", days);
	}

	/// <summary>
	/// The two "ok"s dismiss the two dialogs a first start shows in turn, leaving the game ready
	/// for input.
	/// </summary>
	static void NewPet () {
		Start ();
		Type ("ok", "ok");
	}

	[Fact]
	public void FirstStartShowsANewPetAndTwoDialogsInTurn () {
		Start ();
		// Only one dialog is open at first; the second appears only after the first is dismissed.
		Assert.Single (DialogManager.Instance.open);
		Assert.StartsWith ("养成你的　" + Define.DEFAULT_PLAYER_NAME, TopDialog);
		Type ("ok");
		Assert.StartsWith ("首先，喂食", TopDialog);
		Assert.Equal (Define.DEFAULT_PLAYER_NAME, Text ("player_name"));
		Assert.Equal ("天1", Text ("day"));
		Assert.StartsWith ("20.0000", Text ("size"));
		Assert.Equal ("100%", Text ("water_quality"));
		Assert.Equal ("70%", Text ("food_quantity"));
		Assert.Contains ("[bgm] main", printed.ToString ());
		Assert.NotNull (GameObject.Find ("banner(Clone)"));
	}

	[Fact]
	public void LaterStartShowsTheGrowthSinceTheLastSaveAndTheSavedState () {
		SavedPet (10);
		DaysAgo ("lastSaveDate", 2);
		DaysAgo ("lastWaterChangeDate", 3.5);
		PlayerPrefs.SetInt ("hungryParam", 80);
		DaysAgo ("lastHungryParamUpdateDate", 1);
		Start ();
		// The pet was first saved 10 days ago and last saved 2 days ago, so the expected figures
		// are 2.8000 of growth, day 11 and size 34.0000.
		Assert.StartsWith ("长大了！\nKurako长大了2.8000", TopDialog);
		Assert.Equal ("天11", Text ("day"));
		Assert.StartsWith ("34.0000", Text ("size"));
		Assert.Equal ("50%", Text ("water_quality"));
		Assert.Equal ("55%", Text ("food_quantity"));
	}

	[Fact]
	public void FedPiecesSinkAndThePetSwimsToEatThem () {
		NewPet ();
		Type ("food", "food");
		Frames (0.1f);
		Assert.Equal (2, Engine.scene.Count (go => go.GetComponent<Food> () != null));
		// Steps at most 6000 frames (200 s) until no Food object is left, so a pet that never eats
		// ends the loop instead of hanging.
		for (int i = 0; i < 6000 && UnityEngine.Object.FindObjectOfType<Food> () != null; i++) {
			Engine.Step (1 / 30f);
		}
		// Two pieces eaten from the starting 70% give 90%.
		Assert.Equal ("90%", Text ("food_quantity"));
	}

	[Fact]
	public void WaterChangeFadesCleansTheWaterAndThenShowsAnAd () {
		SavedPet (1);
		DaysAgo ("lastWaterChangeDate", 3.5);
		Start ();
		Type ("ok", "water");
		Frames (0.4f);
		// Checks that partway through the change the fade is more than half opaque.
		Assert.True (UnityEngine.Object.FindObjectOfType<CameraFade> ().color.a > 0.5f);
		Frames (3);
		Assert.Equal ("100%", Text ("water_quality"));
		Assert.Equal (1f, GameObject.Find ("bg").GetComponent<Renderer> ().material.color.b);
		Assert.StartsWith ("完成！", TopDialog);
		Type ("ok");
		// Before day 7 no review is asked for.
		Assert.Empty (DialogManager.Instance.open);
		Assert.Contains ("[ad] interstitial shown", printed.ToString ());
	}

	[Fact]
	public void ReviewDialogFromDaySevenUntilAcceptedOpensTheStorePage () {
		SavedPet (8);
		Start ();
		Type ("ok");
		// Repeats water changes, at most 30 times, until a dialog is still open after the "ok";
		// that dialog is expected to be the review request.
		for (int i = 0; i < 30 && DialogManager.Instance.open.Count == 0; i++) {
			Type ("water");
			Frames (3.5f);
			Type ("ok");
		}
		Assert.StartsWith (Define.REVIEW_DIALOG_TITLE, TopDialog);
		Type ("ok");
		Assert.Contains ("[browser] " + Define.AN_STORE_URL, printed.ToString ());
		// Once accepted, five more water changes leave no dialog open, so the request does not
		// come back.
		for (int i = 0; i < 5; i++) {
			Type ("water");
			Frames (3.5f);
			Type ("ok");
			Assert.Empty (DialogManager.Instance.open);
		}
	}

	[Fact]
	public void PictureSharesTheNameBothStoreLinksAndTheCapture () {
		NewPet ();
		Type ("picture");
		Frames (0.1f);
		string shared = printed.ToString ();
		Assert.Contains ("[share] 快看我的" + Define.DEFAULT_PLAYER_NAME, shared);
		Assert.Contains ("[iPhone] " + Define.IOS_STORE_URL + "\n[Android] " + Define.AN_STORE_URL, shared);
		Assert.Contains ("[share image] " + Path.GetFullPath ("capture.png"), shared);
		Assert.NotNull (GameObject.Find ("buttons"));
		Assert.Equal (AppManager.STATE.NORMAL, State);
	}

	[Fact]
	public void BiggerTankHalvesTheScaleAndHidesThePoolButtonOnceConfirmed () {
		SavedPet (400);
		Start ();
		Type ("ok", "pool");
		Frames (0.1f);
		Assert.StartsWith ("你想要扩大水箱的容量吗？", TopDialog);
		// Pausing and resuming while the question is open must keep the state at WAITING.
		Type ("pause", "resume");
		Frames (0.1f);
		Assert.Equal (AppManager.STATE.WAITING, State);
		Type ("cancel");
		Frames (0.6f);
		Assert.Equal (AppManager.STATE.NORMAL, State);
		Assert.NotNull (GameObject.Find ("pool"));
		Type ("pool");
		Frames (0.1f);
		Type ("ok");
		Frames (3.5f);
		// The scale is compared to two decimal places: (0.2 + 400 * 0.014) / 2 = 5.8 / 2 = 2.9.
		Assert.Equal ((0.2 + 400 * 0.014) / 2, Pet.localScale.y, 2);
		Assert.Null (GameObject.Find ("pool"));
		Assert.Equal (AppManager.STATE.NORMAL, State);
	}

	[Fact]
	public void ResetConfirmedDeletesTheSaveAndStartsANewPet () {
		SavedPet (3);
		Start ();
		Type ("ok", "reset", "cancel");
		Frames (0.1f);
		Assert.Equal ("Kurako", Text ("player_name"));
		Type ("reset", "ok");
		Frames (0.2f);
		Assert.Equal (Define.DEFAULT_PLAYER_NAME, Text ("player_name"));
		Assert.Equal ("天1", Text ("day"));
		Assert.StartsWith ("养成你的", TopDialog);
	}

	[Fact]
	public void RenameTakesTheTypedNameWithoutTheLineBreak () {
		NewPet ();
		Type ("name");
		Frames (0.1f);
		InputField field = UnityEngine.Object.FindObjectOfType<InputField> ();
		Assert.Equal (Define.DEFAULT_PLAYER_NAME, field.text);
		Type ("type Kurako");
		Assert.Equal ("Kurako", field.text);
		Frames (0.1f);
		Type ("ok");
		Frames (0.1f);
		Assert.Equal ("Kurako", Text ("player_name"));
		Assert.Null (UnityEngine.Object.FindObjectOfType<NameInputPanel> ());
	}

	[Fact]
	public void NamePanelIgnoresOtherButtonsAndCancelKeepsTheName () {
		NewPet ();
		Type ("name");
		Frames (0.1f);
		// Calls the handler directly with a name it has no case for; the panel must stay open.
		UnityEngine.Object.FindObjectOfType<NameInputPanel> ().OnButtonClick ("other");
		Frames (0.1f);
		Assert.NotNull (UnityEngine.Object.FindObjectOfType<NameInputPanel> ());
		Type ("type Kurako", "cancel");
		Frames (0.1f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<NameInputPanel> ());
		Assert.Equal (Define.DEFAULT_PLAYER_NAME, Text ("player_name"));
	}

	[Fact]
	public void PetTypeIsStoredOnceConfirmed () {
		NewPet ();
		// Choosing 0 here opens no dialog, unlike choosing 2 below.
		Type ("select 0");
		Assert.Empty (DialogManager.Instance.open);
		Type ("select 2", "cancel");
		Frames (0.1f);
		Assert.NotNull (UnityEngine.Object.FindObjectOfType<PlayerSelectPanel> ());
		Type ("select 2", "ok");
		Frames (0.1f);
		Assert.Equal (2, PlayerPrefs.GetInt ("playerType"));
		Assert.StartsWith ("养成你的", TopDialog);
		Assert.Null (UnityEngine.Object.FindObjectOfType<PlayerSelectPanel> ());
	}

	[Fact]
	public void StarvedPetDiesAndTheGameStartsAgain () {
		SavedPet (5);
		PlayerPrefs.SetInt ("hungryParam", 0);
		Start ();
		// With hunger at 0 on start, neither the UI canvas nor the pet is built, and only the
		// death dialog shows.
		Assert.Null (GameObject.Find ("Canvas"));
		Assert.Null (GameObject.Find ("Player"));
		Assert.StartsWith ("你的　Kurako死掉了", TopDialog);
		Type ("pause", "resume");
		Frames (0.1f);
		Assert.Single (DialogManager.Instance.open);
		Type ("ok");
		Frames (0.2f);
		Assert.StartsWith ("养成你的", TopDialog);
		Assert.Equal ("天1", Text ("day"));
	}

	[Fact]
	public void WaterReachingZeroWhileOpenKillsThePet () {
		NewPet ();
		// Backdated while the game runs; the next 10.5 s (315 steps) must notice it without a
		// restart.
		DaysAgo ("lastWaterChangeDate", 7.1);
		Frames (10.5f);
		Assert.Null (GameObject.Find ("Player"));
		Assert.StartsWith ("你的　" + Define.DEFAULT_PLAYER_NAME + "死掉了", TopDialog);
	}

	[Fact]
	public void PauseSchedulesTheNoticesAndResumeClearsThemAndRefreshes () {
		NewPet ();
		Type ("pause");
		string scheduled = printed.ToString ();
		// Delays are in seconds; 69120 s is 0.8 days and 207360 s is 2.4 days. The later two are
		// matched only by prefix.
		Assert.Contains ("[notification 0 in 69120 s] " + Define.DEFAULT_PLAYER_NAME + "需要喂食了。", scheduled);
		Assert.Contains ("[notification 1 in 207360 s] 快点喂食！", scheduled);
		Assert.Contains ("[notification 2 in 3023", scheduled);
		Assert.Contains ("[notification 3 in 5140", scheduled);
		// Changed while paused, so the 40% after resume shows the display is read again from
		// PlayerPrefs.
		PlayerPrefs.SetInt ("hungryParam", 40);
		Type ("resume");
		Frames (0.1f);
		Assert.Contains ("[notifications cleared]", printed.ToString ());
		Assert.Equal ("40%", Text ("food_quantity"));
	}

	[Fact]
	public void NoticesAlreadyPassedAreNotScheduled () {
		NewPet ();
		PlayerPrefs.SetInt ("hungryParam", 40);
		DaysAgo ("lastWaterChangeDate", 4);
		Type ("pause");
		string[] scheduled = printed.ToString ().Split ('\n').Where (line => line.StartsWith ("[notification ")).ToArray ();
		// With hunger at 40 and water changed 4 days ago, only two notices are still in the
		// future. Their indices restart at 0.
		Assert.Equal (2, scheduled.Length);
		Assert.StartsWith ("[notification 0 in 103680 s] 快点喂食！", scheduled[0]);
		Assert.StartsWith ("[notification 1 in 1684", scheduled[1]);
	}

	[Fact]
	public void InterstitialEveryFortyFiveSecondsOfPlay () {
		NewPet ();
		// 1320 frames (44 s) show no interstitial; the 60 frames after them (to 46 s) must show
		// one.
		Frames (44);
		Assert.DoesNotContain ("[ad] interstitial shown", printed.ToString ());
		Frames (2);
		Assert.Contains ("[ad] interstitial shown", printed.ToString ());
	}

	[Fact]
	public void BannerListEmptyOrWithNullShowsNoBanner () {
		// Loaded without stepping, so the banner list can be changed before the first frame reads
		// it. The message goes to Player.log through Debug.Log.
		Engine.Load (0);
		UnityEngine.Object.FindObjectOfType<AdManager> ().banners.Clear ();
		Frames (0.1f);
		Assert.Contains ("no ad prefab", File.ReadAllText ("Player.log"));
		Engine.Load (0);
		UnityEngine.Object.FindObjectOfType<AdManager> ().banners[0] = null;
		Frames (0.1f);
		Assert.Null (GameObject.Find ("banner(Clone)"));
	}

	[Fact]
	public void PetSwimsInTheTankTurningByCappedStepsAndPushingOnFrameTwelve () {
		NewPet ();
		Rigidbody2D body = Pet.GetComponent<Rigidbody2D> ();
		SpriteRenderer sprite = Pet.GetComponent<SpriteRenderer> ();
		for (int i = 0; i < 900; i++) {
			Vector2 position = Pet.position;
			float heading = Pet.eulerAngles.z;
			float speed = body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y;
			string frame = sprite.sprite.name;
			Engine.Step (1 / 30f);
			// Gives the signed heading change in (-180, 180]. For example, 350 to 5: 5 - 350 + 540
			// = 195, 195 % 360 = 195, 195 - 180 = 15.
			float turn = Mathf.Abs ((Pet.eulerAngles.z - heading + 540) % 360 - 180);
			// The limit is 20 degrees per second at 1/30 s per step, plus 0.001 for rounding.
			Assert.True (turn <= 20 / 30f + 0.001f, "turned " + turn);
			// An unchanged position is taken as being held at a wall, where speed may change
			// without a push. Any other speed-up must come on sprite frame kumanomi_12.
			bool hitWall = Pet.position.x == position.x && Pet.position.y == position.y;
			if (!hitWall && body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y > speed) {
				Assert.Equal ("kumanomi_12", frame);
			}
			Assert.InRange (Pet.position.x, -2.8f, 2.8f);
			Assert.InRange (Pet.position.y, -4.0f, 4.5f);
		}
		Assert.NotEqual (0f, Pet.position.y);
	}

	[Fact]
	public void PetHittingAWallBacksOff () {
		NewPet ();
		// Placed just inside the right bound of 2.8, headed at 270 degrees and moving right, so it
		// reaches the wall at once.
		Pet.position = new Vector3 (2.7f, 0, 0);
		Pet.eulerAngles = new Vector3 (0, 0, 270);
		Pet.GetComponent<Rigidbody2D> ().velocity = new Vector2 (1, 0);
		Frames (0.2f);
		float x = Pet.position.x;
		Frames (1);
		Assert.True (Pet.position.x < x);
		Assert.True (x <= 2.8f);
	}

	[Fact]
	public void EffectDisappearsWhenItsAnimationEnds () {
		Engine.Load (0);
		// The effect exists right after loading and must be gone within 30 steps.
		Assert.NotNull (GameObject.Find ("effect"));
		Frames (1);
		Assert.Null (GameObject.Find ("effect"));
	}

	[Fact]
	public void DisplaysRefreshWhileOpenAtTheirOwnIntervals () {
		NewPet ();
		DaysAgo ("firstSaveDate", 10);
		PlayerPrefs.SetInt ("hungryParam", 40);
		DaysAgo ("lastWaterChangeDate", 3.5);
		// After 0.6 s the size already shows the backdated first save, but food is still at 70%.
		// After about 1.1 s it reads 40%. Water only refreshes somewhere between 9.6 and 10.1 s.
		Frames (0.6f);
		Assert.StartsWith ("34.0000", Text ("size"));
		Assert.Equal ("70%", Text ("food_quantity"));
		Frames (0.5f);
		Assert.Equal ("40%", Text ("food_quantity"));
		Frames (8.5f);
		Assert.Equal ("100%", Text ("water_quality"));
		Frames (0.5f);
		Assert.Equal ("50%", Text ("water_quality"));
	}

	[Fact]
	public void ButtonsAreIgnoredOutsideNormal () {
		NewPet ();
		Type ("water", "food", "reset");
		Frames (0.1f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<Food> ());
		Assert.Empty (DialogManager.Instance.open);
	}

	[Fact]
	public void FoodIsCappedAtOneHundredAndAPieceAtTheBottomGoes () {
		// Set before start, so the pet begins at 95%. Eating then shows 100% rather than more.
		PlayerPrefs.SetInt ("hungryParam", 95);
		NewPet ();
		UnityEngine.Object.FindObjectOfType<FoodManager> ().EatFood ();
		Assert.Equal ("100%", Text ("food_quantity"));
		PlayerPrefs.SetInt ("hungryParam", 50);
		Type ("food");
		Frames (0.1f);
		// Moved to y -4.3, below the lowest position the pet is allowed. The piece is removed
		// there without being eaten, so hunger stays at 50.
		UnityEngine.Object.FindObjectOfType<Food> ().transform.position = new Vector3 (0, -4.3f, 0);
		Frames (0.1f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<Food> ());
		Assert.False (UnityEngine.Object.FindObjectOfType<FoodManager> ().IsFoodExist ());
		Assert.Equal (50, PlayerPrefs.GetInt ("hungryParam"));
	}
}
