/*
 * Drives the main menu of the game. The panel methods each show one UI panel and hide the rest,
 * and every chosen setting, purchase and ad choice is stored in PlayerPrefs. On start it sets up
 * Appodeal ads and then restores or seeds the settings through LoadGame. Picking a car stores the
 * clicked button in car. The scene button must call LoadingON before GameSceneSelect, because
 * LoadingON is what fills scene. StartGame then uses both names to spawn the car resource and load
 * the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class MenuManager : MonoBehaviour {
    [SerializeField]
    GameObject Menu;
    [SerializeField]
    GameObject CarSelect;
    [SerializeField]
    GameObject SceneSelect;
    [SerializeField]
    GameObject Settings;
    [SerializeField]
    GameObject Store;
    [SerializeField]
    GameObject ProStore;
    [SerializeField]
    GameObject CashStore;
    [SerializeField]
    GameObject loading;
    [SerializeField]
    GameObject appodealpermission;
    [SerializeField]
    GameObject firstcontrolchoose;
    [SerializeField]
    GameObject BuyCarButton;
    [SerializeField]
    GameObject BuySceneButton;
    [SerializeField]
    GameObject ProCar;
    [SerializeField]
    GameObject ProScene;
    [SerializeField]
    GameObject NoMoneyCar;
    [SerializeField]
    GameObject NoMoneyScene;
    
    [SerializeField]
    GameObject MenuSoundSlider;
    [SerializeField]
    GameObject GameSoundSlider;
    [SerializeField]
    GameObject ButtonHandling;
    [SerializeField]
    GameObject GyroHandling;
    [SerializeField]
    GameObject GyroSensetivitySlider;
    
    /// <summary>
    /// Text labels that show the current "myCash" balance; FixedUpdate rewrites all of them.
    /// </summary>
    public Text[] cash;
    /// <summary>
    /// Menu audio sources whose volume NMenuSound sets from the menu slider.
    /// </summary>
    public AudioSource[] UIsound;

    /// <summary>
    /// Car button last clicked in GameSelectCar; BuyCar and StartGame read its carselect component
    /// and name.
    /// </summary>
    GameObject car;
    /// <summary>
    /// Scene button set by LoadingON; GameSceneSelect, BuyScene and StartGame read it, so they need
    /// LoadingON to have run first.
    /// </summary>
    GameObject scene;
    public void Start()
    {
        Application.targetFrameRate = 60;
        // vSync is turned off because Unity ignores targetFrameRate while vSync is on.
        QualitySettings.vSyncCount = 0;
        bool consent;
        // PlayerPrefs.GetInt returns 0 for a missing key, so consent is true only after NAppodeal
        // stored 1. An unset key (0) or a "No" answer (-1) both give false. Consent is read only
        // here, so a new answer takes effect on the next Start.
        if (PlayerPrefs.GetInt("appodeal") == 1)
        {
            consent = true;
        } else
        {
            consent = false;
        }
        string appKey = "YOUR_APPODEAL_APP_KEY";
        AppodealAds.Unity.Api.Appodeal.setTesting(false);
        // Interstitials are set up only while "noads" is 0. Rewarded video is always set up.
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            AppodealAds.Unity.Api.Appodeal.initialize(appKey, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, consent);
        }
        AppodealAds.Unity.Api.Appodeal.initialize(appKey, AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, consent);
        // LoadGame runs before the loading panel is hidden, so sliders and the control mode are
        // restored first.
        LoadGame();
        loading.SetActive(false);
        AudioListener.pause = false;
    }
    void FixedUpdate()
    {
        // Runs every physics step, so the balance labels catch up with any purchase within one
        // step.
        foreach (Text item in cash)
        {
            item.text = PlayerPrefs.GetInt("myCash").ToString();
        }
    }
    public void MainMenu()
    {
       
        // Shows only the main menu and also hides the consent and first-control panels. LoadGame
        // then reapplies the stored settings, because "fgame" is already 1 after the first run.
        Menu.SetActive(true);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        appodealpermission.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
        firstcontrolchoose.SetActive(false);
        LoadGame();
    }
    public void CarSelectMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(true);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void SceneSelectMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(true);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void SettingsMenu()
    {

        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(true);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        // Pulls the saved values into the sliders and control buttons each time Settings opens, so
        // the panel shows the stored state.
        CheckSettings();
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void StoreMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(true);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void ProStoreMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(true);
        CashStore.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void CashStoreMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(true);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    void AppodealMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        // Consent panel shown on the first run. NAppodeal hides it again.
        appodealpermission.SetActive(true);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    void NoMoneyCarMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        appodealpermission.SetActive(false);
        NoMoneyScene.SetActive(false);
        NoMoneyCar.SetActive(true);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    void NoMoneySceneMenu()
    {
        Menu.SetActive(false);
        CarSelect.SetActive(false);
        SceneSelect.SetActive(false);
        Settings.SetActive(false);
        Store.SetActive(false);
        ProStore.SetActive(false);
        CashStore.SetActive(false);
        appodealpermission.SetActive(false);
        NoMoneyScene.SetActive(true);
        NoMoneyCar.SetActive(false);
        ProCar.SetActive(false);
        ProScene.SetActive(false);
        BuyCarButton.SetActive(false);
        BuySceneButton.SetActive(false);
    }
    public void GameSelectCar()
    {
        
        // The clicked button is the car; it is kept for BuyCar and StartGame.
        car = EventSystem.current.currentSelectedGameObject;

        // Three cases. An owned car (active) moves on to scene select. A pro car shows the ProCar
        // panel. Any other car shows the buy button.
        if (car.GetComponent<carselect>().active)
        {
            SceneSelectMenu();
            ProCar.SetActive(false);
            BuyCarButton.SetActive(false);
        } else if (car.GetComponent<carselect>().pro)
        {
            ProCar.SetActive(true);
            BuyCarButton.SetActive(false);
        } else
        {
            ProCar.SetActive(false);
            BuyCarButton.SetActive(true);
        }
    }
    public void GameSceneSelect()
    {
       
        if (scene.GetComponent<SceneSelect>().active)
        {
            // StartGame runs before the panels below are hidden, but it loads a new scene, so the
            // hiding does not matter afterwards.
            StartGame();
            ProScene.SetActive(false);
            BuySceneButton.SetActive(false);
        }
        else if (scene.GetComponent<SceneSelect>().pro)
        {
            ProScene.SetActive(true);
            BuySceneButton.SetActive(false);
        }
        else
        {
            ProScene.SetActive(false);
            BuySceneButton.SetActive(true);
        }
    }
    public void BuyCar()
    {
        // Buying fails only when cash is below the price, so equal cash is enough. Example: 500
        // cash and price 300 leaves 200.
        if (PlayerPrefs.GetInt("myCash")<car.GetComponent<carselect>().itemPrice)
        {
            NoMoneyCarMenu();
        }
        else
        {
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") - car.GetComponent<carselect>().itemPrice);
            // Marks the car as bought by storing 1 under the car object's name.
            PlayerPrefs.SetInt(car.name, 1);
            CarSelectMenu();
        }

    }
    public void BuyScene()
    {
        // Same rule as BuyCar, with the scene's price and name.
        if (PlayerPrefs.GetInt("myCash") < scene.GetComponent<SceneSelect>().itemPrice)
        {
            NoMoneySceneMenu();
        }
        else
        {
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") - scene.GetComponent<SceneSelect>().itemPrice);
            PlayerPrefs.SetInt(scene.name, 1);
            SceneSelectMenu();
        }

    }
    void StartGame()
    {
        loading.SetActive(true);
        // The interstitial shows only when the counter is even and not 0, an ad is loaded, and ads
        // are not turned off. The counter goes 0, 1, 2, so the first chance is the third start,
        // then every second start after that.
        if (
            PlayerPrefs.GetInt("adscounter") % 2 == 0 &&
            AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) &&
            PlayerPrefs.GetInt("adscounter")!=0 &&
            PlayerPrefs.GetInt("noads")==0
            )
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }
        // Counted even when no ad is shown, so the even/odd rhythm follows the number of starts.
        PlayerPrefs.SetInt("adscounter", PlayerPrefs.GetInt("adscounter") + 1);
        // The car is loaded from Resources by the same name as its button, so the asset and the
        // button must share one name. The level is then loaded by the scene button's name.
        Instantiate(Resources.Load(car.name));
        SceneManager.LoadScene(scene.name);
    }
    public void NGameSound()
    {
        // Slider values are divided by 5. Example: slider 5 gives volume 1.0, slider 2.5 gives
        // 0.5. CheckSettings multiplies by 5 to restore them.
        AudioListener.volume = GameSoundSlider.GetComponent<Slider>().value/5;
        PlayerPrefs.SetFloat("gamevolume", AudioListener.volume);
    }
    public void NMenuSound()
    {
        foreach (AudioSource sound in UIsound)
        {
            sound.volume = MenuSoundSlider.GetComponent<Slider>().value/5;
        }
        // Stores the same divided value that was given to each source.
        PlayerPrefs.SetFloat("menuvolume", MenuSoundSlider.GetComponent<Slider>().value / 5);
    }
    public void NControlMode()
    {
        
        // The mode comes from the name of the clicked button. Any name other than "Buttons" or
        // "Gyro" only refreshes the button states.
        if (EventSystem.current.currentSelectedGameObject.name == "Buttons")
        {
            PlayerPrefs.SetString("controltype", "buttons");
            RCC.SetMobileController(RCC_Settings.MobileController.TouchScreen);

        }
        if (EventSystem.current.currentSelectedGameObject.name == "Gyro")
        {
            PlayerPrefs.SetString("controltype", "gyro");
            RCC.SetMobileController(RCC_Settings.MobileController.Gyro);

        }
       
        // Refreshes the buttons so the one for the current mode is disabled.
        CheckSettings();
    }
    public void NGyroSensetivity()
    {
        RCC_Settings.Instance.gyroSensitivity = GyroSensetivitySlider.GetComponent<Slider>().value;
        // Saved as an int, so the fraction is cut off: 2.7 is saved as 2 and comes back as 2.
        PlayerPrefs.SetInt("gyrosensetivity", (int)RCC_Settings.Instance.gyroSensitivity);
    }
    public void NAppodeal()
    {
        // "Yes" stores 1 and "No" stores -1. Both differ from the unset value 0, but only 1 gives
        // consent in Start.
        if (EventSystem.current.currentSelectedGameObject.name == "Yes")
        {
            PlayerPrefs.SetInt("appodeal", 1);
            
        }
        if (EventSystem.current.currentSelectedGameObject.name == "No")
        {
            PlayerPrefs.SetInt("appodeal", -1);
        }
        appodealpermission.SetActive(false);
        // After the consent answer, the first-control chooser is shown instead.
        firstcontrolchoose.SetActive(true);
    }
    public void Quit()
    {
        Application.Quit();
    }

    void LoadGame()
    {

        // First run (key missing reads as 0). Shows the consent panel and applies and saves the
        // sliders' current values. Then sets "fgame" so later calls take the other branch.
        if (PlayerPrefs.GetInt("fgame") == 0)
        {
            AppodealMenu();
            NGameSound();
            NMenuSound();
            NGyroSensetivity();
            PlayerPrefs.SetInt("fgame", 1);
        }
        else
        {
            // Order matters: CheckSettings first puts the saved values into the sliders, and
            // LoadSettings then reads those sliders to apply volume and sensitivity.
            CheckSettings();
            LoadSettings();
        }
    }
    void CheckSettings()
    {
        // Saved volumes are stored divided by 5, so they are multiplied back. Example: 0.4 becomes
        // slider 2.
        MenuSoundSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat("menuvolume") * 5;
        GameSoundSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat("gamevolume") * 5;
        GyroSensetivitySlider.GetComponent<Slider>().value = PlayerPrefs.GetInt("gyrosensetivity");
        // The button for the active mode is made non-interactable. If no mode is saved, both
        // buttons keep their current state.
        if (PlayerPrefs.GetString("controltype") == "buttons")
        {
            ButtonHandling.GetComponent<Button>().interactable = false;
            GyroHandling.GetComponent<Button>().interactable = true;
        }
        if (PlayerPrefs.GetString("controltype") == "gyro")
        {
            ButtonHandling.GetComponent<Button>().interactable = true;
            GyroHandling.GetComponent<Button>().interactable = false;
        }

    }
    void LoadSettings()
    {
        // Gives the saved control mode to RCC. With no saved mode, nothing is set.
        if (PlayerPrefs.GetString("controltype") == "buttons")
        {
            RCC.SetMobileController(RCC_Settings.MobileController.TouchScreen);
        }
        if (PlayerPrefs.GetString("controltype") == "gyro")
        {
            RCC.SetMobileController(RCC_Settings.MobileController.Gyro);
        }
        NGameSound();
        NMenuSound();
        NGyroSensetivity();
    }
    public void LoadingON()
    {
        // Stores the clicked scene button for GameSceneSelect, BuyScene and StartGame. The loading
        // panel appears only for a scene that is already active.
        scene = EventSystem.current.currentSelectedGameObject;
        if (scene.GetComponent<SceneSelect>().active)
        {
            loading.SetActive(true);
        }
    }
}
