/*
 * Runs one driving session on a car that persists across scene loads. Start detaches the car,
 * marks it DontDestroyOnLoad, applies handling assists and opens the main menu. Each physics step
 * then runs DriftCounter, ScoreCounter and LivesCounter in that order, feeding the on-screen
 * texts, and lives below 1 open the add-lives or restart panel. The panel methods swap the visible
 * UI panel, stop or resume time and audio, and bank score not yet banked into the "myCash"
 * PlayerPrefs value. RestartGame reloads the active scene and resets the car, and OpenMenuGame
 * destroys the car and loads "menu".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CarManager : MonoBehaviour {

	/// <summary>
	/// Found by name in Start before OpenMainPanel runs; every panel method toggles it, so it must
	/// exist in the scene.
	/// </summary>
	GameObject RccButtons; // Find controller Game Object
	public GameObject MainPanel; // Main menu
	public GameObject PausePanel; 
	public GameObject RestartPanel;
	public GameObject AddLivesPanel;
	public GameObject Loading; // Loading panel
	public GameObject car; // Main car game object
	public GameObject esp; // esp button
    public GameObject heart; // image of lives

	public Text tLives; // Text of lives
	public Text tXcount; // Text of x-multiply
	public Text tScore; // Text of score
	public Text tDrift; // Text of drift
	public Text tSpeed; // Text of speed
	public Text[] myCash; // Text of my cash

	/// <summary>
	/// Reset to 3 plus the "lives" PlayerPrefs value in Start and RestartGame; LivesCounter ends
	/// the run once it drops below 1.
	/// </summary>
	public int lives = 3; // how many lives
    bool consent;

	/// <summary>
	/// Each unit moves a steering helper strength by 0.1 around 0.5: understeering -4 gives an
	/// angular strength of 0.5 - 0.4 = 0.1, and 2 gives 0.7; oversteering sets the linear strength
	/// the same way.
	/// </summary>
	[Range(-4,2)] public float oversteering; // tweak handlings
	[Range(-4,2)] public float understeering;

	/// <summary>
	/// While true, LivesCounter blinks the heart and clears this flag 3 seconds after
	/// timefromcrash, and DriftCounter fails any drift in progress.
	/// </summary>
	public bool crash = false; // colliding wall
	public float timefromcrash; // time from last crash
	/// <summary>
	/// Raises both the score multiplier and its caps in ScoreCounter.
	/// </summary>
	public float xstart = 1f; // level 

	/// <summary>
	/// 0 means assists are on; 1 means the ESP button turned them off, which is also the only state
	/// in which drifts score.
	/// </summary>
	int espstatus = 0; // esp status
	int driftscore = 0; // score from drift
	/// <summary>
	/// 0 is idle, 1 a drift being counted, 2 a bonus banked and shown green, and -1 a failed drift
	/// shown red for 2 seconds.
	/// </summary>
	int drifting = 0; // status drifting

	int campos = 0; // camera position
	float score = 0f; // score game
	float xcount = 0f; // score multiply
	/// <summary>
	/// Rounded car x at the last score update, so each step scores only the distance gained since
	/// then.
	/// </summary>
	float lastscore = 0f; // last recorded location of car
	/// <summary>
	/// Score already added to "myCash"; the panels add only score minus this value, so opening
	/// pause twice does not bank the same points twice.
	/// </summary>
	float lastaddcash = 0f; 
	float lastdrifttime = 0; // last time drifting
	float lastdriftcrash = 0; // last time crash while drifting

	void Awake(){
		// Shows the loading panel before Start runs; Start hides it again after ad setup.
		Loading.SetActive(true); // игра запущена
	}

	void Start () {
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;

		RccButtons = GameObject.Find("Controller Buttons"); // управления
		// The car is this object's root, so the component must sit inside the car hierarchy.
		car = transform.root.gameObject; // машина
		// Detaching comes first because DontDestroyOnLoad only keeps root objects; the name "car"
		// is what prefab_size and roadcreator look up with GameObject.Find.
		car.transform.parent = null; // убирает иерархию у игрока
		car.name = "car";		
		DontDestroyOnLoad(car); // машина не уничтожается при новом запуске сцены

		OpenMainPanel (); // открывает главное меню

		// Ad consent comes from the "appodeal" PlayerPrefs value: 1 grants it, and anything else,
		// including a missing key, denies it.
		if (PlayerPrefs.GetInt("appodeal") == 1)
		{
			consent = true;
		}
		else
		{
			consent = false;
		}
		string key = "YOUR_APPODEAL_APP_KEY";

		AppodealAds.Unity.Api.Appodeal.setTesting(false);
		// Interstitials are set up only when "noads" is 0, while rewarded video is always set up
		// for the add-lives offer.
		if (PlayerPrefs.GetInt("noads") == 0) AppodealAds.Unity.Api.Appodeal.initialize(key, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, consent);
		AppodealAds.Unity.Api.Appodeal.initialize(key, AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, consent);

		Loading.SetActive(false); // загрузка выполнена

		AudioListener.pause = false;

		score = 0;
		xcount = 0;
		lastscore = 0;

		espstatus = 0;

		lives = 3 + PlayerPrefs.GetInt("lives"); // устанавливаем жизни

		// Start at (0,1,0) facing +x, the direction along which ScoreCounter counts distance.
		car.transform.position = new Vector3 (0, 1f, 0); // позиция машины
		car.transform.rotation = Quaternion.Euler (0, 90, 0);  // поворот машины

		// Half-transparent black marks assists as on, matching espstatus 0.
		esp.GetComponent<Image>().color =  new Color(0,0,0,0.5f); // esp кнопка неактивна

		// These are the same handling values that RestartGame and the second ESP press set, so all
		// three leave the car in one baseline state.
		car.GetComponent<RCC_CarControllerV3>().ESP = true; 
		car.GetComponent<RCC_CarControllerV3>().TCS = false;
		car.GetComponent<RCC_CarControllerV3>().tractionHelper = true;
		car.GetComponent<RCC_CarControllerV3>().steeringHelper = true;
		car.GetComponent<RCC_CarControllerV3>().steerHelperAngularVelStrength = 0.5f+(understeering*0.1f);
		car.GetComponent<RCC_CarControllerV3>().steerHelperLinearVelStrength = 0.5f+(oversteering*0.1f);
		car.GetComponent<RCC_CarControllerV3>().ESPStrength = 0.2f;
		car.GetComponent<RCC_CarControllerV3>().ABSThreshold = 0.5f;

		// Clears any motion so the car starts at rest.
		car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		car.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;

		Time.timeScale = 1;
		AudioListener.volume = PlayerPrefs.GetFloat ("gamevolume");
		AudioListener.pause = false;
	}


	void Update () {
		
	}

	void FixedUpdate () {
		// Drift runs first so a bonus banked this step is already in score when ScoreCounter
		// writes tScore; LivesCounter runs last because it may stop time.
		DriftCounter ();
		ScoreCounter ();
		LivesCounter ();
	}

	public void OpenMainPanel(){ //открыть главное меню
		// Restores normal time and audio, because the other panels set timeScale to 0, which also
		// halts FixedUpdate and so all the counters.
		Time.timeScale = 1;
		AudioListener.pause = false;
		MainPanel.SetActive(true);
		PausePanel.SetActive(false);
		RestartPanel.SetActive(false);
        AddLivesPanel.SetActive(false);
		Loading.SetActive(false);
		RccButtons.SetActive (true);

	}

	public void OpenPausePanel(){ //открыть меню паузы
		Time.timeScale = 0;
		AudioListener.pause = true;
		MainPanel.SetActive(false);
		PausePanel.SetActive(true);
		RestartPanel.SetActive(false);
        AddLivesPanel.SetActive(false);
        Loading.SetActive(false);
		RccButtons.SetActive (false);

		// Banks the rounded score gain: with score 1234.6 and lastaddcash 1000 it adds 1235 - 1000
		// = 235 and stores 1235.
		PlayerPrefs.SetInt ("myCash", PlayerPrefs.GetInt ("myCash") + (int) (
			Mathf.Round(score) - lastaddcash));
		lastaddcash = Mathf.Round (score);
		// Refreshes every cash text with the new total.
		foreach (Text t in myCash) {
			t.text = PlayerPrefs.GetInt ("myCash").ToString ();
		}
	}

	void OpenRestartPanel(){ //открыть меню рестарта
		Time.timeScale = 0;
		AudioListener.pause = true;
		MainPanel.SetActive(false);
		PausePanel.SetActive(false);
		RestartPanel.SetActive(true);
        AddLivesPanel.SetActive(false);
        Loading.SetActive(false);
		RccButtons.SetActive (false);

		// Here the unrounded difference is truncated by the int cast: 1234.6 - 1000 adds 234, and
		// lastaddcash becomes 1234.6.
		PlayerPrefs.SetInt ("myCash", PlayerPrefs.GetInt ("myCash") + (int) (
			score - lastaddcash));
		lastaddcash = score;
		foreach (Text t in myCash) {
			t.text = PlayerPrefs.GetInt ("myCash").ToString ();
		}
	}

    void OpenAddLivesPanel()
    {
        Time.timeScale = 0;
        AudioListener.pause = true;
        MainPanel.SetActive(false);
        PausePanel.SetActive(false);
        RestartPanel.SetActive(false);
        AddLivesPanel.SetActive(true);
        Loading.SetActive(false);
        RccButtons.SetActive(false);

        PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") + (int)(
            score - lastaddcash));
        lastaddcash = score;
        foreach (Text t in myCash)
        {
            t.text = PlayerPrefs.GetInt("myCash").ToString();
        }

        // Counts add-lives offers; RestartGame tests this counter modulo 2 and LivesCounter tests
        // it modulo 4.
        PlayerPrefs.SetInt("adscounter", PlayerPrefs.GetInt("adscounter") + 1);
    }

    public void RestartGame(){ // перезапуск игры
		Loading.SetActive(true);

		// The camera is found by name and destroyed before the scene reload.
		Destroy (GameObject.Find ("RCCCamera")); // удаляем камеру
		crash = false; // сбрасываем столкновение со стеной

		score = 0; // обнуляем очки
		xcount = 0;
		lastscore = 0;

		espstatus = 0; // сбрасываем esp
		lastaddcash = 0;

		drifting = 0;

		// An interstitial shows only when the counter is even, one is loaded and "noads" is 0; the
		// counter then rises, so consecutive restarts with no other increments alternate between
		// showing and skipping.
		if (PlayerPrefs.GetInt ("adscounter") % 2 == 0 &&
			AppodealAds.Unity.Api.Appodeal.isLoaded (AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) && 
			PlayerPrefs.GetInt ("noads") == 0) {
			AppodealAds.Unity.Api.Appodeal.show (AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
		}
		PlayerPrefs.SetInt ("adscounter", PlayerPrefs.GetInt ("adscounter") + 1);

		// The async load finishes later, so the resets below run now on the persistent car, which
		// survives the reload.
		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex); // перезапускает игру

		lives = 3 + PlayerPrefs.GetInt ("lives"); // обновляет кол-во жизней

		car.transform.position = new Vector3 (0, 1f, 0);
		car.transform.rotation = Quaternion.Euler (0, 90, 0); 

		esp.GetComponent<Image> ().color = new Color (0, 0, 0, 0.5f);

		car.GetComponent<RCC_CarControllerV3> ().ESP = true;
		car.GetComponent<RCC_CarControllerV3> ().TCS = false;
		car.GetComponent<RCC_CarControllerV3> ().tractionHelper = true;
		car.GetComponent<RCC_CarControllerV3> ().steeringHelper = true;
		car.GetComponent<RCC_CarControllerV3> ().steerHelperAngularVelStrength = 0.5f + (understeering * 0.1f);
		car.GetComponent<RCC_CarControllerV3> ().steerHelperLinearVelStrength = 0.5f + (oversteering * 0.1f);
		car.GetComponent<RCC_CarControllerV3> ().ESPStrength = 0.2f;
		car.GetComponent<RCC_CarControllerV3> ().ABSThreshold = 0.5f;

		car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		car.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;

		Time.timeScale = 1;
		AudioListener.volume = PlayerPrefs.GetFloat ("gamevolume");
        if (PlayerPrefs.GetInt("appodeal") == 1)
        {
            consent = true;
        }
        else
        {
            consent = false;
        }

        string key = "YOUR_APPODEAL_APP_KEY";

        AppodealAds.Unity.Api.Appodeal.initialize(key, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, consent);

        // Disabling and re-enabling the car makes its components run OnDisable and OnEnable again.
        car.SetActive (false);
		car.SetActive (true);

		// Ends the crash blink on the heart.
		heart.GetComponent<Image> ().color = new Color(255, 255, 255, 1);

		// This also sets timeScale back to 1 and hides Loading.
		OpenMainPanel(); // Открывает главное меню
    }

	public void OpenMenuGame(){//возвращает в меню
		while (Loading.activeInHierarchy == false) {
			Loading.SetActive(true); // игра выполняет загрузку сцены
		}                        

		// Moving the camera into the active scene makes the single-mode LoadScene below unload it
		// with that scene.
		SceneManager.MoveGameObjectToScene(GameObject.Find("RCCCamera"),
			SceneManager.GetActiveScene());

        Loading.SetActive(true); // показать загрузку
		// The car is DontDestroyOnLoad, so it has to be destroyed explicitly or it would stay in
		// the menu.
		Destroy (car); // машина уничтожается при запуске меню


        Destroy (GameObject.Find("SkidmarksManager(Clone)"));

        // Needed because the menu may be opened from the pause panel, where timeScale is 0.
        Time.timeScale = 1f;
        SceneManager.LoadScene("menu");

		lastscore = 0; 
    }

	public void ESP(){ //измениение статуса ESP кнопки
		// Each press advances espstatus, and the second press folds 2 back to 0, so presses
		// alternate between assists off (red button, helpers at 0.1) and the baseline from Start.
		espstatus += 1;
		if (espstatus == 1) {
			esp.GetComponent<Image> ().color = new Color (1, 0, 0, 1);//кнопка не активна

			car.GetComponent<RCC_CarControllerV3> ().ESP = false; //на кнопке красный цвет
			car.GetComponent<RCC_CarControllerV3> ().TCS = false;
			car.GetComponent<RCC_CarControllerV3> ().steerHelperAngularVelStrength = 0.1f;
			car.GetComponent<RCC_CarControllerV3> ().steerHelperLinearVelStrength = 0.1f;

		}
		if (espstatus == 2) {
			espstatus = 0;
			esp.GetComponent<Image> ().color = new Color (0, 0, 0, 0.5f); //кнопка активна

			car.GetComponent<RCC_CarControllerV3> ().ESP = true; //на кнопке прозрачный цвет
			car.GetComponent<RCC_CarControllerV3> ().TCS = false;
			car.GetComponent<RCC_CarControllerV3> ().tractionHelper = true;
			car.GetComponent<RCC_CarControllerV3> ().steeringHelper = true;
			car.GetComponent<RCC_CarControllerV3> ().steerHelperAngularVelStrength = 0.5f + (understeering * 0.1f);
			car.GetComponent<RCC_CarControllerV3> ().steerHelperLinearVelStrength = 0.5f + (oversteering * 0.1f);
		}
	}

    public void AddLive()
    {
        // Lives is set to 1, not increased, right after the show call, and the rewarded video is
        // initialized again for a later offer; opening the pause panel also banks cash and lets
        // the player resume.
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        lives = 1;

        string key = "YOUR_APPODEAL_APP_KEY";

        AppodealAds.Unity.Api.Appodeal.initialize(key, AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, consent);
        OpenPausePanel();
    }

	public void ChangeCamera(){ //изменяет ракурс видеокамеры
		GameObject.Find ("RCCCamera").GetComponent<RCC_Camera>().ChangeCamera();

		// Flips between 0 and 1 in step with the camera changes.
		campos += 1;
		if (campos == 2) {
			campos = 0;
		}
	}

	void ScoreCounter(){//изменяет очки
		// текст скорости
		tSpeed.text = Mathf.Round (car.GetComponent<RCC_CarControllerV3> ().speed).ToString ();

		//текст очков
		if (car.transform.position.x > 0) {
			//изменяет очки
			xcount = Mathf.Clamp (0.8f + Mathf.Ceil (car.transform.position.x / 500)*0.1f + (xstart/10), 1 ,Mathf.Clamp(xstart+2,0,10));
			// The shown multiplier is the started 500 m blocks plus xstart - 1, capped at
			// (xstart+2)*10, so the same case shows "x3".
			tXcount.text = "x"+Mathf.Clamp(Mathf.Round(Mathf.Ceil (car.transform.position.x / 500)) + xstart - 1, 0, (xstart+2)*10).ToString() ;

			// Adds the rounded distance gained times the multiplier: lastscore 1200 and x 1210.4
			// add 10 * 1.2 = 12; moving back to a lower x subtracts in the same way.
			score += (Mathf.Round (car.transform.position.x) - lastscore) * xcount;
			tScore.text = Mathf.Round (score).ToString ();
			lastscore = Mathf.Round (car.transform.position.x);

			// Pulses the multiplier text between 0.9 and 1.0 scale, faster as xcount grows.
			tXcount.GetComponent<RectTransform>().localScale = new Vector3(0.9f+Mathf.PingPong(Time.time * xcount, 0.1f)
				,0.9f+Mathf.PingPong(Time.time * xcount, 0.1f)
				,1);
		}


		//устанавливает вид камеры
		if (GameObject.Find ("RCCCamera") 
			&& campos == 1 
			&& GameObject.Find("RCCCamera").GetComponent<RCC_Camera>().cameraMode == RCC_Camera.CameraMode.TPS) {

				// While campos is 1, any camera found in TPS mode is switched, which also covers
				// the new camera after a reload.
				GameObject.Find("RCCCamera").GetComponent<RCC_Camera>().ChangeCamera();
				
		}

	}
		
	void LivesCounter(){
		//выводит сколько жизней игроку
		tLives.text = lives.ToString ();

		if (crash == true) { //если столкнулся со стеной, то текст изображения становится красным и мигает
			// Alpha ping-pongs from 0 to 1 and back once a second, so the heart blinks red.
			heart.GetComponent<Image> ().color =  new Color(255, 0, 0, Mathf.PingPong (Time.time * 2, 1));
			// The crash state lasts 3 seconds from timefromcrash.
			if (Time.time - timefromcrash > 3) { // 3 секунды неуязвимости после столкновения
				crash = false; 
				heart.GetComponent<Image> ().color = new Color(255,255,255,1);
			}
		}

		if (lives < 1) { // проверка на окончание жизней

            // A rewarded video is offered only when "adscounter" is a multiple of 4 and one is
            // loaded; both panels set timeScale to 0, which stops FixedUpdate, so this check does
            // not repeat every step.
            if (PlayerPrefs.GetInt("adscounter") % 4 == 0 &&
                AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
            {
                OpenAddLivesPanel();
            }
            else
            {
                OpenRestartPanel();
            }
        }

	}

	void DriftCounter(){
		if (crash == false) {
			// Drifts are tracked only above speed 25; at or below it, a running drift fails in the
			// else branch.
			if (car.GetComponent<RCC_CarControllerV3> ().speed > 25f) {
				//начало
				if (car.GetComponent<RCC_CarControllerV3> ().driftAngle > 0.2 ||
					car.GetComponent<RCC_CarControllerV3> ().driftAngle < -0.2) {

					// Points need speed over 60, assists off, 2 seconds since the last failed
					// drift and no failure being shown; each qualifying step adds one point, and
					// tDrift shows the count from before the increment.
					if (car.GetComponent<RCC_CarControllerV3> ().speed > 60 && espstatus != 0 
						&& lastdriftcrash + 2 < Time.time // время после кручения
						&& drifting != -1) { // до этого не крутился

						// A new drift from the idle or banked state restarts the count.
						if (drifting == 0) {//начали крутиться
							driftscore = 0; //обнуляем очки за дрифт
						}
						drifting = 1;

						tDrift.text = driftscore.ToString ();//показывает очки за дрифт
						lastdrifttime = Time.time; //сохраняем текущее время, для периода бонусов
						driftscore += 1; //прибавляем дрифт-очки
					}
				}

				// A slide beyond 0.9 fails the drift and starts its 2 second lockout, even if no
				// drift was counting.
				if (car.GetComponent<RCC_CarControllerV3> ().driftAngle > 0.9f ||
					car.GetComponent<RCC_CarControllerV3> ().driftAngle < -0.9f) { //слишком крутой занос то проиграли дрифт
					drifting = -1;
					lastdriftcrash = Time.time;
				}

				//конец
				if (Time.time - lastdrifttime > 2 && drifting == 1) {
					score += driftscore;
					drifting = 2;
					driftscore = 0;
				}
			} else if (drifting == 1) {
				drifting = -1;
				lastdriftcrash = Time.time;
			}
		} else if (drifting == 1) {
			drifting = -1;
			lastdriftcrash = Time.time;
		}


        //очки за дрифт
		if (drifting == 0) {
			// Idle text fades by 0.1 alpha per step, so it is fully hidden after 10 steps.
			tDrift.color = new Color (tDrift.color.r, tDrift.color.g, tDrift.color.b, Mathf.MoveTowards (tDrift.color.a, 0, 0.1f));
		} // исчезли

		if (drifting == 1) {
			tDrift.color = new Color (1, 1, 1, Mathf.MoveTowards (tDrift.color.a, 1f, 0.1f));
		} // показывем цвет во время дрифта

		//drift powerful
		if (drifting == 2) {
			// The green pulse lasts until 4 seconds after the last scoring step, which is 2
			// seconds after banking, and then the text returns to its idle layout.
			if (Time.time - lastdrifttime < 4) {
				tDrift.GetComponent<RectTransform>().localScale = new Vector3(0.7f+Mathf.PingPong(Time.time * 2, 0.2f)
					,0.7f+Mathf.PingPong(Time.time * 2, 0.2f)
					,1);

				tDrift.color = new Color(0,1,0,tDrift.color.a); // Cool
			} else {
				drifting = 0;
				tDrift.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1);
				tDrift.GetComponent<RectTransform>().localPosition = new Vector3(0, 130, 0);
			}
		}
		//дрифт сорван
		if (drifting == -1) {
			// The red shake lasts 2 seconds from lastdriftcrash, and then the text returns to its
			// idle scale and position.
			if (Time.time - lastdriftcrash < 2) {
				tDrift.GetComponent<RectTransform>().localPosition = new Vector3(-5,130,0) + new Vector3(
					Mathf.PingPong(Time.time * 80, 10),
					0, 0);

				tDrift.color = new Color(1,0,0,tDrift.color.a); // Bad

			} else {
				drifting = 0;
				tDrift.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1);
				tDrift.GetComponent<RectTransform>().localPosition = new Vector3(0, 130, 0);
			}
		}
		// изменение цвета обратной связи
		tDrift.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = tDrift.color;
	}
}
