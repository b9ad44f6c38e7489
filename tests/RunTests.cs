/*
 * Drives the game through scripted commands on a Game object: each test opens the menu, usually
 * starts a run, then issues click, drive, drift and wait commands. Each test then checks on-screen
 * text, PlayerPrefs values and objects in the scene. State carries between commands through
 * PlayerPrefs, the active scene and Engine.objects, so assertions read these directly after the
 * command that should change them. Ram and Places are local helpers that stage a collision and
 * collect the x positions of named objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class RunTests {
	[Fact]
	public void ChoosingAnOwnedSceneStartsARunWithTheCarLivesAndEsp() {
		Game game = Menu();
		game.Do("click Shop");
		Buy(game, "BuyLives");
		game.Do("click Back");
		// One start from a fresh menu moves adscounter from 0 to 1, and 1 is odd, so no ad text
		// should appear.
		string said = Said(Run(game), "wait 0.1");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Car().GetComponent<RCC_CarControllerV3>().ESP);
		Assert.Equal("5", Text(game, "Lives"));
		Assert.Equal(1, PlayerPrefs.GetInt("adscounter"));
		Assert.DoesNotContain("[ad]", said);
	}

	[Fact]
	public void InterstitialShowsOnlyOnAnEvenNonZeroCounterWithoutNoAds() {
		// Each tuple is the starting counter, whether NoAds was bought, and whether an
		// interstitial is expected. Only counter 2 without NoAds shows one, and the counter still
		// rises by one in every case.
		foreach ((int counter, bool noAds, bool shown) in new[] { (0, false, false), (1, false, false), (2, false, true), (2, true, false) }) {
			Game game = Menu();
			if (noAds) {
				game.Do("click Shop");
				Buy(game, "BuyNoAds");
				game.Do("click Back");
			}
			PlayerPrefs.SetInt("adscounter", counter);
			game.Do("click Play");
			game.Do("click Car1");
			Assert.Equal(shown, Said(game, "click Scene1").Contains("[ad] interstitial shown"));
			Assert.Equal(counter + 1, PlayerPrefs.GetInt("adscounter"));
		}
	}

	[Fact]
	public void DrivingScoresForwardDistanceAndShowsSpeed() {
		Game game = Run(Menu());
		game.Do("drive 72");
		game.Do("wait 2");
		Assert.Equal("72", Text(game, "Speed"));
		Assert.Equal("x1", Text(game, "Xcount"));
		// With the multiplier at x1, the score is the rounded forward x distance.
		Assert.Equal(Mathf.Round(Car().transform.position.x).ToString(), Text(game, "Score"));
		Assert.True(Car().transform.position.x > 39);
	}

	[Fact]
	public void MultiplierGrowsEvery500MetresAndItsLabelUsesItsOwnScale() {
		Game game = Run(Menu());
		game.Do("wait 0.1");
		// Moving the car to x 1200 expects a score of 1440, which is 1.2 times the distance, while
		// the label reads x3, so the label does not show the score factor.
		Car().transform.position = new Vector3(1200, 1, 0);
		game.Do("wait 0.02");
		Assert.Equal("1440", Text(game, "Score"));
		Assert.Equal("x3", Text(game, "Xcount"));
	}

	[Fact]
	public void DriftWithEspOffIsBankedTwoSecondsAfterItEnds() {
		Game game = Run(Menu());
		// ESP is switched off first because the next test shows a drift is not counted with ESP
		// on.
		game.Do("click ESP");
		game.Do("drive 80");
		game.Do("wait 2");
		game.Do("drift 0.5");
		game.Do("wait 1");
		// A 0.5 drift held for one second at 80 km/h is expected to collect between 45 and 50
		// points.
		Assert.InRange(int.Parse(Text(game, "Drift")), 45, 50);
		game.Do("drift 0");
		game.Do("wait 2.1");
		// A green Drift label two seconds after the drift ends marks it as banked, and the banked
		// points are what the score holds above the distance.
		Assert.Contains("RGBA(0, 1, 0,", Lines(game).First(l => l.Contains("Drift:")));
		float distance = Mathf.Round(Car().transform.position.x);
		Assert.InRange(float.Parse(Text(game, "Score")) - distance, 45, 51);
	}

	[Fact]
	public void DriftFailsPastPointNineAndNeedsEspOffAndSpeed() {
		Game game = Run(Menu());
		game.Do("drive 80");
		game.Do("wait 2");
		game.Do("drift 0.5");
		game.Do("wait 1");
		// With ESP still on, the Drift label stays fully transparent.
		Assert.Contains("RGBA(1, 1, 1, 0)", Lines(game).First(l => l.Contains("Drift:")));
		game.Do("drive 50");
		game.Do("click ESP");
		game.Do("wait 1");
		// At 50 km/h with ESP off there is still no drift, so the speed needed lies above 50 and
		// at or below 80.
		Assert.Contains("RGBA(1, 1, 1, 0)", Lines(game).First(l => l.Contains("Drift:")));
		game.Do("drive 80");
		game.Do("wait 0.5");
		game.Do("drift 1");
		game.Do("wait 0.1");
		// A drift value of 1 is past 0.9, so the label turns red and, as the final check shows,
		// nothing is added to the score.
		Assert.Contains("RGBA(1, 0, 0,", Lines(game).First(l => l.Contains("Drift:")));
		game.Do("drift 0");
		game.Do("wait 3");
		Assert.Equal(Mathf.Round(Car().transform.position.x).ToString(), Text(game, "Score"));
	}

	[Fact]
	public void EspButtonTogglesAssistsAndColourAndCameraButtonChangesMode() {
		Game game = Run(Menu());
		game.Do("click ESP");
		Assert.False(Car().GetComponent<RCC_CarControllerV3>().ESP);
		// These lines are matched exactly, indentation included: ESP off shows opaque red and ESP
		// on shows half-transparent black.
		Assert.Contains("      ESP RGBA(1, 0, 0, 1)", Lines(game));
		game.Do("click ESP");
		Assert.True(Car().GetComponent<RCC_CarControllerV3>().ESP);
		Assert.Contains("      ESP RGBA(0, 0, 0, 0.5)", Lines(game));
		game.Do("click Camera");
		Assert.Equal(RCC_Camera.CameraMode.FPS, GameObject.Find("RCCCamera").GetComponent<RCC_Camera>().cameraMode);
	}

	[Fact]
	public void RoadSpawnsAheadAndIsRemovedBehindTheWallFollowsAndBuildingsLineBothSides() {
		Game game = Run(Menu());
		game.Do("drive 54");
		// Twenty seconds at 54 km/h covers about 300 m, so road pieces must have been both spawned
		// ahead and removed behind.
		game.Do("wait 20");
		float car = Car().transform.position.x;
		float[] road = Places("road(Clone)");
		// The road must reach more than 150 ahead of the car, and its rearmost piece may sit at
		// most 175 behind it.
		Assert.True(road.Max() > car + 150 && road.Min() + 25 >= car - 150, string.Join(" ", road));
		Assert.True(Places("wall").Single() > car - 90);
		var buildings = Engine.objects.Where(o => o.name == "house(Clone)" || o.name == "tower(Clone)").ToList();
		Assert.Contains(buildings, b => b.transform.position.z > 0 && b.transform.position.x > car + 100);
		Assert.Contains(buildings, b => b.transform.position.z < 0 && b.transform.position.x > car + 100);
		// Driving forward keeps the wrongway sprite nearly invisible, and reversing makes it
		// mostly opaque.
		Assert.True(GameObject.Find("wrongway").GetComponent<SpriteRenderer>().color.a < 0.2f);

		game.Do("drive -54");
		game.Do("wait 3");
		Assert.True(GameObject.Find("wrongway").GetComponent<SpriteRenderer>().color.a > 0.5f);
	}

	[Fact]
	public void TrafficComesInConvoysAndBotsBrakeForWhatIsAhead() {
		Game game = Run(Menu());
		game.Do("wait 0.2");
		// Bot lanes are read from the distinct z positions and are expected to be the four lanes
		// at ±1.75 and ±5.25.
		float[] lanes = Engine.objects.Where(o => o.name == "bot(Clone)").Select(o => o.transform.position.z).Distinct().OrderBy(z => z).ToArray();
		Assert.Equal(new[] { -5.25f, -1.75f, 1.75f, 5.25f }, lanes);
		botcar bot = GameObject.Find("bot(Clone)").GetComponent<botcar>();
		// Placing the player 8 m ahead of a bot should make that bot's fspeed fall more than 1
		// below its speed.
		Car().transform.position = bot.transform.position + new Vector3(8, 0, 0);
		game.Do("wait 0.1");
		Assert.True(bot.fspeed < bot.speed - 1);
	}

	[Fact]
	public void OnlyAHardHitCostsALifeAndNoneIsLostForThreeSecondsAfter() {
		Game game = Run(Menu());
		game.Do("wait 0.5");
		// An 80 km/h hit costs no life, a 150 km/h hit does, and lives start at 3.
		Ram(game, 80);
		Assert.Equal("3", Text(game, "Lives"));
		Ram(game, 150);
		Assert.Equal("2", Text(game, "Lives"));
		Assert.Contains("RGBA(255, 0, 0,", Lines(game).First(l => l.Contains("Heart")));
		// A further hit 2.5 s later is free; after 3 s in total the heart is white again and the
		// next hit costs a life.
		game.Do("wait 2.5");
		Ram(game, 150);
		Assert.Equal("2", Text(game, "Lives"));
		game.Do("wait 0.5");
		Assert.Contains("      Heart RGBA(255, 255, 255, 1)", Lines(game));
		Ram(game, 150);
		Assert.Equal("1", Text(game, "Lives"));
	}

	[Fact]
	public void LivesOutOpenTheRestartPanelOrOnEveryFourthTheAddLifeOffer() {
		Game game = Run(Menu());
		game.Do("drive 150");
		// Forty seconds at 150 km/h is expected to use up all lives.
		game.Do("wait 40");
		Assert.True(Shown(game, "RestartPanel"));
		game.Do("click Restart");
		for (int i = 0; i < 2; i++) {
			game.Do("click Pause");
			game.Do("click Restart");
		}
		// The first start and three restarts bring adscounter to 4, which is the case that opens
		// the add-life offer instead of the restart panel.
		Assert.Equal(4, PlayerPrefs.GetInt("adscounter"));
		game.Do("drive 150");
		game.Do("wait 40");
		Assert.True(Shown(game, "AddLivesPanel"));
		Assert.Contains("[ad] rewarded video shown", Said(game, "click AddLife"));
		Assert.True(Shown(game, "PausePanel"));
		Assert.Equal(1, GameObject.Find("CarManager").GetComponent<CarManager>().lives);
	}

	[Fact]
	public void PauseCreditsTheRunsCashOnceAndResumeRestartAndMenuWork() {
		Game game = Run(Menu());
		game.Do("drive 72");
		game.Do("wait 2");
		string score = Text(game, "Score");
		game.Do("click Pause");
		// Cash equals the score at the first pause and at the second, so the second pause does not
		// add the run's score a second time.
		Assert.Equal(score, Text(game, "Cash"));
		Assert.Equal(0, Time.timeScale);
		game.Do("click Resume");
		game.Do("wait 1");
		score = Text(game, "Score");
		game.Do("click Pause");
		Assert.Equal(score, Text(game, "Cash"));

		game.Do("click Restart");
		game.Do("wait 0.1");
		// A restart puts the car back at x 0 with 3 lives and the nearest road piece at 50.
		Assert.Equal(0, Car().transform.position.x);
		Assert.Equal("3", Text(game, "Lives"));
		Assert.True(Places("road(Clone)").Min() == 50);

		game.Do("click Pause");
		game.Do("click Menu");
		Assert.Equal(new[] { "Menu" }, Panels(game));
		Assert.Null(Car());
		Run(game);
		Assert.NotNull(Car());
	}

	[Fact]
	public void EngineAndWindSoundFollowTheSpeed() {
		Game game = Run(Menu());
		AudioSource engine = GameObject.Find("electro").GetComponent<AudioSource>();
		AudioSource wind = GameObject.Find("wind").GetComponent<AudioSource>();
		game.Do("drive 60");
		game.Do("wait 0.1");
		// Engine and wind volumes are sampled at 60 km/h, must be higher at 180 and must both be
		// zero when stopped.
		float slowEngine = engine.volume, slowWind = wind.volume;
		game.Do("drive 180");
		game.Do("wait 0.1");
		Assert.True(engine.volume > slowEngine && wind.volume > slowWind && slowEngine > 0);
		game.Do("drive 0");
		game.Do("wait 0.1");
		Assert.Equal(0, engine.volume + wind.volume);
	}

	[Fact]
	public void SaveJsonKeepsCashAndUnlocksEarnedSinceTheStart() {
		string folder = NewFolder();
		Game game = Run(Menu(folder));
		game.Do("drive 72");
		game.Do("wait 5");
		game.Do("click Pause");
		game.Do("click Menu");
		// Five seconds at 72 km/h is 100 m, credited as 100 cash when leaving the run.
		Assert.Equal(100, PlayerPrefs.GetInt("myCash"));
		Buy(game, "Shop", "CashStore", "Buy250");
		game.Do("click Back");
		game.Do("click Back");
		game.Do("click Play");
		game.Do("click Car2");
		game.Do("click BuyCar");
		Run(game);
		game.Do("click Pause");
		game.Do("click Menu");
		game.Do("quit");

		// With PlayerPrefs.json deleted, Start must restore the cash and the Car2 unlock from what
		// is left in the folder.
		File.Delete(Path.Combine(folder, "PlayerPrefs.json"));
		Start(folder);
		Assert.Equal(248100, PlayerPrefs.GetInt("myCash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car2"));
	}

	/// <summary>Drives into the nearest unhit bot ahead, from 6 m behind it, and stops after the contact.</summary>
	static void Ram(Game game, int kmh) {
		// The target is the nearest uncrashed bot ahead of the car in the two middle lanes, where
		// |z| is below 2.
		botcar bot = Engine.objects.Select(o => o.GetComponent<botcar>())
			.Where(b => b != null && !b.crash && Math.Abs(b.transform.position.z) < 2 && b.transform.position.x > Car().transform.position.x)
			.OrderBy(b => b.transform.position.x).First();
		Car().transform.position = new Vector3(bot.transform.position.x - 6, 1, 0);
		game.Do("drive " + kmh);
		// Waits at most 50 steps of 0.02 s, one second in total, for the bot to register the
		// crash.
		for (int i = 0; i < 50 && !bot.crash; i++) game.Do("wait 0.02");
		Assert.True(bot.crash);
		game.Do("drive 0");
	}

	static float[] Places(string name) {
		// Only active objects count, so removed road pieces are not included.
		return Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.transform.position.x).ToArray();
	}
}
