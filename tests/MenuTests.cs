using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests {
	[Fact]
	public void FirstStartAsksForAdConsentThenControlsThenOpensTheMenu() {
		string folder = NewFolder();
		Game game = Start(folder);
		Assert.Equal(new[] { "AppodealPermission" }, Panels(game));
		game.Do("click No");
		// Answering No stores -1 under "appodeal", not 0, so the answer can be told apart from a
		// key that was never set.
		Assert.Equal(-1, PlayerPrefs.GetInt("appodeal"));
		Assert.Equal(new[] { "FirstControlChoose" }, Panels(game));
		game.Do("click Gyro");
		Assert.Equal(new[] { "Menu" }, Panels(game));

		// The second Start on the same folder skips both first-start panels and goes straight to
		// Menu, and it still has Gyro as the control choice.
		game = Start(folder);
		Assert.Equal(new[] { "Menu" }, Panels(game));
		Assert.Equal(RCC_Settings.MobileController.Gyro, RCC_Settings.Instance.mobileController);
	}

	[Fact]
	public void EveryMenuScreenOpensAndGoesBack() {
		Game game = Menu();
		// Each pair is a button to click and the one panel expected after it. Back returns to the
		// screen the steps came from, so the order matters: Back after ProStore gives Store, and
		// Back after Car1 gives CarSelect.
		string[][] steps = {
			new[] { "Play", "CarSelect" }, new[] { "Back", "Menu" }, new[] { "Options", "Settings" }, new[] { "Back", "Menu" },
			new[] { "Shop", "Store" }, new[] { "ProStore", "ProStore" }, new[] { "Back", "Store" },
			new[] { "CashStore", "CashStore" }, new[] { "Back", "Store" }, new[] { "Back", "Menu" },
			new[] { "Play", "CarSelect" }, new[] { "Car1", "SceneSelect" }, new[] { "Back", "CarSelect" },
		};
		foreach (string[] step in steps) {
			game.Do("click " + step[0]);
			Assert.Equal(new[] { step[1] }, Panels(game));
		}
	}

	[Fact]
	public void ItemButtonsShowPriceProOrOwnedAndChoosingOneGoesOn() {
		Game game = Menu();
		game.Do("click Play");
		string[] lines = Lines(game);
		// A fresh save shows 15 price labels and 4 PRO icons. The $2000 price line comes right
		// after Car2's line, which comes right after Car1's, and both are drawn at half alpha.
		Assert.Equal(15, lines.Count(l => l.Contains("Price: $")));
		Assert.Contains("      Price: $2000", lines);
		Assert.Equal(4, lines.Count(l => l.Contains("ProIcon: PRO")));
		Assert.Equal("    Car2 RGBA(1, 1, 1, 0.5)", lines[Array.IndexOf(lines, "      Price: $2000") - 1]);
		Assert.Equal("    Car1 RGBA(1, 1, 1, 0.5)", lines[Array.IndexOf(lines, "      Price: $2000") - 2]);

		// Without pro, ProCar1 opens ProCar over CarSelect and the unowned Car2 opens BuyCar. The
		// owned Car1 goes on to SceneSelect, where the unowned Scene2 opens BuyScene.
		game.Do("click ProCar1");
		Assert.Equal(new[] { "CarSelect", "ProCar" }, Panels(game));
		game.Do("click Car2");
		Assert.Equal(new[] { "CarSelect", "BuyCar" }, Panels(game));
		game.Do("click Car1");
		game.Do("click Scene2");
		Assert.Equal(new[] { "SceneSelect", "BuyScene" }, Panels(game));
	}

	[Fact]
	public void BuyingWithEnoughCashUnlocksAndDeductsAndWithTooLittleShowsNoMoney() {
		Game game = Menu();
		game.Do("click Play");
		game.Do("click Car2");
		game.Do("click BuyCar");
		// With no cash, buying Car2 opens NoMoneyCar. Buy250 then adds 250000.
		Assert.Equal(new[] { "NoMoneyCar" }, Panels(game));
		Buy(game, "GetCash", "Buy250");
		game.Do("click Back");
		game.Do("click Back");
		game.Do("click Play");
		game.Do("click Car2");
		game.Do("click BuyCar");
		Assert.Equal(1, PlayerPrefs.GetInt("Car2"));
		// Car2 costs 2000: 250000 - 2000 = 248000. Scene4 then costs 15000, so 248000 - 15000 =
		// 233000, which the Cash label also shows.
		Assert.Equal(248000, PlayerPrefs.GetInt("myCash"));
		game.Do("click Car2");
		game.Do("click Scene4");
		game.Do("click BuyScene");
		Assert.Equal(1, PlayerPrefs.GetInt("Scene4"));
		Assert.Equal(233000, PlayerPrefs.GetInt("myCash"));
		Assert.Equal("233000", Text(game, "Cash"));
		Assert.Equal(new[] { "SceneSelect" }, Panels(game));
	}

	[Fact]
	public void SettingsSetAndSaveVolumesControlsAndGyroAndALaterStartRestoresThem() {
		string folder = NewFolder();
		Game game = Menu(folder);
		game.Do("click Options");
		game.Do("slide MenuSound 2");
		game.Do("slide GameSound 1");
		game.Do("slide GyroSensitivity 3");
		game.Do("click Gyro");
		// Volumes are a fifth of the slider value: MenuSound 2 gives 0.4 for UISound, and
		// GameSound 1 gives 0.2 for the listener. GyroSensitivity is copied unchanged.
		Assert.Equal(0.4f, GameObject.Find("UISound").GetComponent<AudioSource>().volume, 3);
		Assert.Equal(0.2f, AudioListener.volume, 3);
		Assert.Equal(3, RCC_Settings.Instance.gyroSensitivity);
		Assert.Equal("gyro", PlayerPrefs.GetString("controltype"));

		game = Start(folder);
		game.Do("click Options");
		string[] lines = Lines(game);
		Assert.Contains("    MenuSound = 2", lines);
		Assert.Contains("    GameSound = 1", lines);
		Assert.Contains("    GyroSensitivity = 3", lines);
		// After the restart, the saved Gyro choice shows as a locked button.
		Assert.Contains("    Gyro (locked)", lines);
		Assert.Equal(0.2f, AudioListener.volume, 3);
		Assert.Equal(RCC_Settings.MobileController.Gyro, RCC_Settings.Instance.mobileController);
	}

	[Fact]
	public void StoreAnswersUnpaidAndRestoreFindsNoReceipt() {
		Game game = Menu();
		// Said captures the console. With testPays off, every purchase logs OnPurchaseFailed and
		// no pref changes.
		string said = Said(game, "click Shop", "click BuyNoAds", "click Restore", "click CashStore", "click Buy3000");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'noads'", said);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'cash3000'", said);
		Assert.Equal(0, PlayerPrefs.GetInt("noads"));
		Assert.Equal(0, PlayerPrefs.GetInt("myCash"));
	}

	[Fact]
	public void QuitEndsTheProgramAndSavesTheMirror() {
		string folder = NewFolder();
		Game game = Menu(folder);
		game.Do("click Play");
		game.Do("click Back");
		game.Do("click Quit");
		Assert.True(game.quit);
		// The mirror file in the data folder records the owned Car1 as 1.
		Assert.Contains("\"Car1\":1", File.ReadAllText(Path.Combine(folder, "Save.json")));
	}

	[Fact]
	public void ProItemsStayLockedUntilProIsBought() {
		Game game = Menu();
		game.Do("click Shop");
		game.Do("click ProStore");
		Buy(game, "BuyPro");
		game.Do("click Back");
		game.Do("click Back");
		game.Do("click Play");
		// Once pro is bought, no PRO icon is left and ProCar1 goes straight to SceneSelect.
		Assert.DoesNotContain("ProIcon: PRO", game.Show());
		game.Do("click ProCar1");
		Assert.Equal(new[] { "SceneSelect" }, Panels(game));
	}

	[Fact]
	public void EachPaidProductSetsItsPrefsAndRestoreBringsBackReceipts() {
		Game game = Menu();
		game.Do("click Shop");
		Buy(game, "BuyNoAds", "BuyLives", "CashStore", "Buy250", "Buy550", "Buy1250", "Buy3000");
		Assert.Equal(1, PlayerPrefs.GetInt("noads"));
		Assert.Equal(2, PlayerPrefs.GetInt("lives"));
		// The cash packs add 1000 times their number: 250000 + 550000 + 1250000 + 3000000 =
		// 5050000.
		Assert.Equal(5050000, PlayerPrefs.GetInt("myCash"));
		Assert.Equal(0, PlayerPrefs.GetInt("pro"));
		game.Do("click Back");
		game.Do("click ProStore");
		Buy(game, "BuyPro");
		Assert.Equal(1, PlayerPrefs.GetInt("pro"));

		// The prefs are cleared directly, so only Restore, through the receipts left on the
		// products, can set pro and lives back.
		PlayerPrefs.SetInt("pro", 0);
		PlayerPrefs.SetInt("lives", 0);
		game.Do("click Back");
		game.Do("click Restore");
		Assert.Equal(1, PlayerPrefs.GetInt("pro"));
		Assert.Equal(2, PlayerPrefs.GetInt("lives"));
	}

	[Fact]
	public void ErrorPanelShowsForThreeSecondsWhenTheStoreIsNotThere() {
		// With storeThere false, initialising the store fails and StoreError shows from the start.
		Game game = Start(storeThere: false);
		Assert.True(Shown(game, "StoreError"));
		game.Do("click Yes");
		game.Do("click Buttons");
		game.Do("wait 3");
		Assert.False(Shown(game, "StoreError"));
		game.Do("click Shop");
		game.Do("click BuyNoAds");
		Assert.True(Shown(game, "StoreError"));
		// A new error after a failed buy is still shown at 2.9 seconds and gone by 3.1, so the
		// panel stays for three seconds each time.
		game.Do("wait 2.9");
		Assert.True(Shown(game, "StoreError"));
		game.Do("wait 0.2");
		Assert.False(Shown(game, "StoreError"));
	}
}
