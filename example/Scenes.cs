// The scenes and prefabs, composed in code as the engine's editor would hold them: only the
// objects that the scripts look up, are wired with, or need to run, named as the code names them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Scenes {
	/// <summary>
	/// Registration order sets the build indices: menu is 0, which Game loads first, and
	/// Scene1..Scene4 take 1..4, matching their numbers.
	/// </summary>
	public static void Register() {
		Engine.AddScene("menu", Menu);
		for (int i = 1; i <= 4; i++) Engine.AddScene("Scene" + i, Road);
		// There are twenty prefabs, Car1..Car16 then ProCar1..ProCar4, all made by the one Car
		// builder; each key matches the name of that car's button in the menu.
		foreach (string car in Enumerable.Range(1, 16).Select(i => "Car" + i).Concat(Enumerable.Range(1, 4).Select(i => "ProCar" + i))) {
			// Prefab takes the template out of Engine.objects, so it is neither drawn nor found;
			// each Instantiate runs Car afresh.
			Engine.resources[car] = Engine.Prefab(car, Car);
		}
	}

	static void Menu() {
		GameObject canvas = Ui("Canvas", null);
		// Scripts built here get their Awake only after this builder returns, because LoadScene
		// calls Awaken next. So every field wired below, including by Wire at the end, is set
		// before Awake runs.
		MenuManager manager = new GameObject("MenuManager", typeof(MenuManager)).GetComponent<MenuManager>();
		IAPScript store = new GameObject("IAP", typeof(IAPScript)).GetComponent<IAPScript>();
		new GameObject("AHSave", typeof(AHSave));
		manager.UIsound = new[] { new GameObject("UISound", typeof(AudioSource)).GetComponent<AudioSource>() };

		// Only Menu starts active. The other panels stay hidden until a handler turns them on, and
		// Game's Active skips the buttons inside them.
		GameObject menu = Panel("Menu", canvas, true);
		Press("Play", menu, manager.CarSelectMenu);
		Press("Options", menu, manager.SettingsMenu);
		Press("Shop", menu, manager.StoreMenu);
		Press("Quit", menu, manager.Quit);

		GameObject cars = Panel("CarSelect", canvas, false);
		// Prices rise by 2000 a car: Car1 is free, Car2 costs 2000 and Car16 costs 30000.
		for (int i = 1; i <= 16; i++) Item<carselect>("Car" + i, cars, (i - 1) * 2000, false, manager.GameSelectCar);
		// Pro cars cost nothing in cash and are marked pro instead.
		for (int i = 1; i <= 4; i++) Item<carselect>("ProCar" + i, cars, 0, true, manager.GameSelectCar);
		Press("Back", cars, manager.MainMenu);

		GameObject scenes = Panel("SceneSelect", canvas, false);
		// Scene prices are 0, 5000, 10000 and 15000; each button runs LoadingON and then
		// GameSceneSelect, in that order.
		for (int i = 1; i <= 4; i++) Item<SceneSelect>("Scene" + i, scenes, (i - 1) * 5000, false, manager.LoadingON, manager.GameSceneSelect);
		Press("Back", scenes, manager.CarSelectMenu);

		GameObject settings = Panel("Settings", canvas, false);
		// The sound sliders start at 5 and gyro sensitivity at 1.
		GameObject menuSound = Slide("MenuSound", settings, 5, manager.NMenuSound);
		GameObject gameSound = Slide("GameSound", settings, 5, manager.NGameSound);
		GameObject gyroSensitivity = Slide("GyroSensitivity", settings, 1, manager.NGyroSensetivity);
		// Both handling buttons share one handler; the only thing that tells them apart is the
		// button Click selects before calling it.
		GameObject buttonHandling = Press("Buttons", settings, manager.NControlMode);
		GameObject gyroHandling = Press("Gyro", settings, manager.NControlMode);
		Press("Back", settings, manager.MainMenu);

		GameObject shop = Panel("Store", canvas, false);
		Press("ProStore", shop, manager.ProStoreMenu);
		Press("CashStore", shop, manager.CashStoreMenu);
		Press("BuyNoAds", shop, store.BuyNoAds);
		Press("BuyLives", shop, store.BuyLives);
		Press("Restore", shop, store.InitializePurchasing);
		Press("Back", shop, manager.MainMenu);

		GameObject proStore = Panel("ProStore", canvas, false);
		Press("BuyPro", proStore, store.BuyPro);
		Press("Back", proStore, manager.StoreMenu);

		GameObject cashStore = Panel("CashStore", canvas, false);
		Press("Buy250", cashStore, store.Buy250);
		Press("Buy550", cashStore, store.Buy550);
		Press("Buy1250", cashStore, store.Buy1250);
		Press("Buy3000", cashStore, store.Buy3000);
		Press("Back", cashStore, manager.StoreMenu);
		// One Cash label per panel, each added last in its panel, stored in this order: menu, car
		// select, scene select, cash store.
		manager.cash = new[] { menu, cars, scenes, cashStore }.Select(panel => Label("Cash", panel, "")).ToArray();

		GameObject consent = Panel("AppodealPermission", canvas, false);
		Label("Question", consent, "Show ads chosen for you?");
		Press("Yes", consent, manager.NAppodeal);
		Press("No", consent, manager.NAppodeal);

		GameObject control = Panel("FirstControlChoose", canvas, false);
		Label("Question", control, "Steer with buttons or by tilting?");
		// For the first-run choice, NControlMode runs and then MainMenu.
		Press("Buttons", control, manager.NControlMode, manager.MainMenu);
		Press("Gyro", control, manager.NControlMode, manager.MainMenu);

		GameObject proCar = Notice("ProCar", canvas, "Pro status only");
		GameObject proScene = Notice("ProScene", canvas, "Pro status only");
		Press("GetPro", proCar, manager.ProStoreMenu);
		Press("GetPro", proScene, manager.ProStoreMenu);
		GameObject noMoneyCar = Notice("NoMoneyCar", canvas, "Not enough cash");
		GameObject noMoneyScene = Notice("NoMoneyScene", canvas, "Not enough cash");
		Press("GetCash", noMoneyCar, manager.CashStoreMenu);
		Press("GetCash", noMoneyScene, manager.CashStoreMenu);
		Press("Back", noMoneyCar, manager.CarSelectMenu);
		Press("Back", noMoneyScene, manager.SceneSelectMenu);
		// These buy buttons hang straight off the canvas, built active and then hidden, so they
		// show outside any panel once a handler activates them.
		GameObject buyCar = Press("BuyCar", canvas, manager.BuyCar);
		GameObject buyScene = Press("BuyScene", canvas, manager.BuyScene);
		buyCar.SetActive(false);
		buyScene.SetActive(false);
		store.errorpanel = Notice("StoreError", canvas, "The store is not available");

		// Names and values alternate. Each name must match a field of MenuManager exactly, private
		// or not, or Wire fails with a NullReferenceException.
		Wire(manager, "Menu", menu, "CarSelect", cars, "SceneSelect", scenes, "Settings", settings, "Store", shop,
			"ProStore", proStore, "CashStore", cashStore, "loading", Notice("Loading", canvas, "Loading..."),
			"appodealpermission", consent, "firstcontrolchoose", control, "BuyCarButton", buyCar, "BuySceneButton", buyScene,
			"ProCar", proCar, "ProScene", proScene, "NoMoneyCar", noMoneyCar, "NoMoneyScene", noMoneyScene,
			"MenuSoundSlider", menuSound, "GameSoundSlider", gameSound, "ButtonHandling", buttonHandling,
			"GyroHandling", gyroHandling, "GyroSensetivitySlider", gyroSensitivity);
	}

	/// <summary>One builder for every car: body, car physics, sounds, and the run's UI under CarManager.</summary>
	static GameObject Car() {
		GameObject car = new GameObject("car", typeof(Rigidbody), typeof(RCC_CarControllerV3), typeof(ElectroSound));
		ElectroSound sound = car.GetComponent<ElectroSound>();
		sound.electro = Child(new GameObject("electro", typeof(AudioSource)), car);
		sound.wind = Child(new GameObject("wind", typeof(AudioSource)), car);

		// The run's UI sits in the car's hierarchy under a non-UI root, so Game.Show draws it one
		// level in.
		GameObject ui = Ui("CarManager", car);
		CarManager manager = ui.AddComponent<CarManager>();
		GameObject main = Panel("GamePanel", ui, true);
		manager.tLives = Label("Lives", main, "");
		manager.tScore = Label("Score", main, "");
		manager.tSpeed = Label("Speed", main, "");
		manager.tXcount = Label("Xcount", main, "");
		manager.tDrift = Label("Drift", main, "");
		// DriftShadow is a child of the Drift label, not of the panel.
		Label("DriftShadow", manager.tDrift.gameObject, "");
		manager.heart = Ui("Heart", main, typeof(Image));
		Press("Pause", main, manager.OpenPausePanel);
		manager.esp = Press("ESP", main, manager.ESP);
		Press("Camera", main, manager.ChangeCamera);
		Ui("Controller Buttons", ui);

		GameObject pause = Panel("PausePanel", ui, false);
		Press("Resume", pause, manager.OpenMainPanel);
		GameObject restart = Panel("RestartPanel", ui, false);
		GameObject addLives = Panel("AddLivesPanel", ui, false);
		Press("AddLife", addLives, manager.AddLive);
		// Each of the three panels gets its own Restart and Menu buttons; Game picks the one on
		// the active panel.
		foreach (GameObject panel in new[] { pause, restart, addLives }) {
			Press("Restart", panel, manager.RestartGame);
			Press("Menu", panel, manager.OpenMenuGame);
		}
		manager.myCash = new[] { pause, restart, addLives }.Select(panel => Label("Cash", panel, "")).ToArray();
		manager.MainPanel = main;
		manager.PausePanel = pause;
		manager.RestartPanel = restart;
		manager.AddLivesPanel = addLives;
		manager.Loading = Notice("Loading", ui, "Loading...");
		return car;
	}

	/// <summary>Scene1..Scene4: the road and traffic maker, the back wall, two building rows, the camera.</summary>
	static void Road() {
		// One bot prefab serves as both the single botcar and the whole botcars array.
		GameObject[] bots = { Engine.Prefab("bot", () => new GameObject("bot", typeof(botcar), typeof(Rigidbody))) };
		// Sizes in world units: house 20, tower 30 and road piece 50. Clones take the prefab's
		// name, such as house(Clone), not piece.
		GameObject[] buildings = { Engine.Prefab("house", () => Piece(20)), Engine.Prefab("tower", () => Piece(30)) };
		roadcreator creator = new GameObject("roadcreator", typeof(roadcreator)).GetComponent<roadcreator>();
		creator.road = Engine.Prefab("road", () => Piece(50));
		creator.botcar = bots[0];
		creator.botcars = bots;

		GameObject wall = new GameObject("wall");
		Child(new GameObject("wrongway", typeof(SpriteRenderer)), wall);
		Child(new GameObject("wrongbg", typeof(SpriteRenderer)), wall);
		// The position is set after the sprites are attached; they keep a local position of zero,
		// so they move with the wall to x -35.
		wall.transform.position = new Vector3(-35, 0, 0);

		for (int side = 0; side <= 1; side++) {
			build_spawn row = new GameObject("buildings" + side, typeof(build_spawn)).GetComponent<build_spawn>();
			// Side 0 stands at z 15 and side 1 at z -15.
			row.transform.position = new Vector3(0, 0, 15 - 30 * side);
			row.side = side;
			row.buildings = buildings;
		}
		new GameObject("RCCCamera", typeof(RCC_Camera));
	}

	static GameObject Piece(float size) {
		GameObject piece = new GameObject("piece", typeof(prefab_size));
		piece.GetComponent<prefab_size>().size = size;
		return piece;
	}

	static GameObject Child(GameObject child, GameObject parent) {
		// A null parent leaves the object a root, as the Canvas is.
		if (parent != null) child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Ui(string name, GameObject parent, params Type[] components) {
		// Appending RectTransform makes the GameObject constructor use it as the transform, which
		// is what Game's Draw prints. Heart, for example, gets Image plus RectTransform.
		return Child(new GameObject(name, components.Append(typeof(RectTransform)).ToArray()), parent);
	}

	static GameObject Panel(string name, GameObject parent, bool active) {
		GameObject panel = Ui(name, parent);
		// This sets only the object's own flag; its children follow through activeInHierarchy.
		panel.SetActive(active);
		return panel;
	}

	static GameObject Notice(string name, GameObject parent, string text) {
		GameObject notice = Panel(name, parent, false);
		Label("Message", notice, text);
		return notice;
	}

	static Text Label(string name, GameObject parent, string text) {
		Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Press(string name, GameObject parent, params Action[] handlers) {
		GameObject button = Ui(name, parent, typeof(Image), typeof(Button));
		button.GetComponent<Button>().onClick.AddRange(handlers);
		return button;
	}

	static GameObject Slide(string name, GameObject parent, float value, Action handler) {
		GameObject slider = Ui(name, parent, typeof(Slider));
		// The start value is set before the handler is added, so setting it cannot call the
		// handler.
		slider.GetComponent<Slider>().value = value;
		slider.GetComponent<Slider>().onValueChanged.Add(handler);
		return slider;
	}

	/// <summary>A car or scene button: price label, pro icon and the item script.</summary>
	static void Item<T>(string name, GameObject parent, int price, bool pro, params Action[] handlers) where T : Component, new() {
		GameObject button = Press(name, parent, handlers);
		Label("Price", button, "");
		// The item script is added after its Price and ProIcon labels exist; its price, pro flag
		// and icon are then wired by field name.
		Wire(button.AddComponent<T>(), "itemPrice", price, "pro", pro, "proicon", Label("ProIcon", button, "PRO").gameObject);
	}

	/// <summary>Sets serialized fields, private ones too, as the engine does when it loads a scene.</summary>
	static void Wire(object target, params object[] fieldsAndValues) {
		// Pairs: even slots hold field names and odd slots hold values, so Wire(x, "pro", true)
		// sets x.pro to true. An odd count runs past the end of the array.
		for (int i = 0; i < fieldsAndValues.Length; i += 2) {
			// GetField with NonPublic sees private fields declared on the target's own type, not
			// private fields of a base class.
			FieldInfo field = target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			field.SetValue(target, fieldsAndValues[i + 1]);
		}
	}
}
