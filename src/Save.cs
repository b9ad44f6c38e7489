/*
 * Keeps one persistent object that mirrors a set of PlayerPrefs keys (cash plus the Car, ProCar
 * and Scene values) in Save.json under the persistent data path. On the first run the file is
 * created from the current PlayerPrefs; otherwise its values are copied into PlayerPrefs. Write
 * copies PlayerPrefs back into the Save object and rewrites the file when the app is paused or
 * quits. Copies created by later scene loads destroy themselves, so only the first instance loads
 * and saves.
 */
using System.IO;
using UnityEngine;

public class AHSave : MonoBehaviour {
	public GameObject namePan; // панель логина
	string path;

	/// <summary>
	/// Starts with every field at 0 and is replaced by the file's contents on load.
	/// </summary>
	Save sv = new Save();
	static AHSave kept; // the one copy that lives through scene loads

	void Start () {
		// A later copy, from a menu reload, removes itself, so the file is read once per start.
		if (kept) {
			Destroy (gameObject);
			return;
		}
		kept = this;
		DontDestroyOnLoad (gameObject);
		path = Path.Combine(Application.persistentDataPath, "Save.json");
		// With no file yet, the current PlayerPrefs, 0 for keys never set, are written out as the
		// first save.
		if (!File.Exists (path)) {//output data
			Write ();
		} else {
			//load data
			sv = JsonUtility.FromJson<Save>(File.ReadAllText (path));
			PlayerPrefs.SetInt ("myCash", sv.myCash);
			PlayerPrefs.SetInt ("Car1", sv.Car1);
			PlayerPrefs.SetInt ("Car2", sv.Car2);
			PlayerPrefs.SetInt ("Car3", sv.Car3);
			PlayerPrefs.SetInt ("Car4", sv.Car4);
			PlayerPrefs.SetInt ("Car5", sv.Car5);
			PlayerPrefs.SetInt ("Car6", sv.Car6);
			PlayerPrefs.SetInt ("Car7", sv.Car7);
			PlayerPrefs.SetInt ("Car8", sv.Car8);
			PlayerPrefs.SetInt ("Car9", sv.Car9);
			PlayerPrefs.SetInt ("Car10", sv.Car10);
			PlayerPrefs.SetInt ("Car11", sv.Car11);
			PlayerPrefs.SetInt ("Car12", sv.Car12);
			PlayerPrefs.SetInt ("Car13", sv.Car13);
			PlayerPrefs.SetInt ("Car14", sv.Car14);
			PlayerPrefs.SetInt ("Car15", sv.Car15);
			PlayerPrefs.SetInt ("Car16", sv.Car16);
			PlayerPrefs.SetInt ("ProCar1", sv.ProCar1);
			PlayerPrefs.SetInt ("ProCar2", sv.ProCar2);
			PlayerPrefs.SetInt ("ProCar3", sv.ProCar3);
			PlayerPrefs.SetInt ("ProCar4", sv.ProCar4);
			PlayerPrefs.SetInt ("Scene1", sv.Scene1);
			PlayerPrefs.SetInt ("Scene2", sv.Scene2);
			PlayerPrefs.SetInt ("Scene3", sv.Scene3);
			PlayerPrefs.SetInt ("Scene4", sv.Scene4);
		}

	}


	/// <summary>
	/// Copies the current PlayerPrefs into sv and writes the file.
	/// </summary>
	void Write () {
		sv.myCash = PlayerPrefs.GetInt ("myCash");
		sv.Car1 = PlayerPrefs.GetInt ("Car1");
		sv.Car2 = PlayerPrefs.GetInt ("Car2");
		sv.Car3 = PlayerPrefs.GetInt ("Car3");
		sv.Car4 = PlayerPrefs.GetInt ("Car4");
		sv.Car5 = PlayerPrefs.GetInt ("Car5");
		sv.Car6 = PlayerPrefs.GetInt ("Car6");
		sv.Car7 = PlayerPrefs.GetInt ("Car7");
		sv.Car8 = PlayerPrefs.GetInt ("Car8");
		sv.Car9 = PlayerPrefs.GetInt ("Car9");
		sv.Car10 = PlayerPrefs.GetInt ("Car10");
		sv.Car11 = PlayerPrefs.GetInt ("Car11");
		sv.Car12 = PlayerPrefs.GetInt ("Car12");
		sv.Car13 = PlayerPrefs.GetInt ("Car13");
		sv.Car14 = PlayerPrefs.GetInt ("Car14");
		sv.Car15 = PlayerPrefs.GetInt ("Car15");
		sv.Car16 = PlayerPrefs.GetInt ("Car16");

		sv.ProCar1 = PlayerPrefs.GetInt ("ProCar1");
		sv.ProCar2 = PlayerPrefs.GetInt ("ProCar2");
		sv.ProCar3 = PlayerPrefs.GetInt ("ProCar3");
		sv.ProCar4 = PlayerPrefs.GetInt ("ProCar4");

		sv.Scene1 = PlayerPrefs.GetInt ("Scene1");
		sv.Scene2 = PlayerPrefs.GetInt ("Scene2");
		sv.Scene3 = PlayerPrefs.GetInt ("Scene3");
		sv.Scene4 = PlayerPrefs.GetInt ("Scene4");

		// Rewrites the whole file each time.
		File.WriteAllText (path, JsonUtility.ToJson (sv));
	}

	void OnApplicationPause(bool pause) { // сохранить игру при паузе
		// Saves only when the app goes into the background, not when it returns.
		if (pause) {
			Write ();
		}
	}

	void OnApplicationQuit() { // сохранить при выходе
		Write ();
	}
}

/// <summary>
/// JsonUtility serializes these public int fields; a new saved key needs a field here plus matching
/// lines in both Start and Write.
/// </summary>
[System.Serializable] // сохранение через сериализацию
	public class Save{
	public int myCash;
	public int Car1;
	public int Car2;
	public int Car3;
	public int Car4;
	public int Car5;
	public int Car6;
	public int Car7;
	public int Car8;
	public int Car9;
	public int Car10;
	public int Car11;
	public int Car12;
	public int Car13;
	public int Car14;
	public int Car15;
	public int Car16;
	public int ProCar1;
	public int ProCar2;
	public int ProCar3;
	public int ProCar4;
	public int Scene1;
	public int Scene2;
	public int Scene3;
	public int Scene4;
}
