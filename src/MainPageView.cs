/*
 * Drives the level menu page. On each enable it shows the current level's title, a saved
 * screenshot for that level if one exists, and a star score derived from recorded ink use, then
 * shows the super pack or subscribe button depending on VIP state. Button clicks are throttled to
 * one per half second. Most clicks open another view through sceneControl.viewValue.SetView, while
 * the enter button switches to the Game scene. Awake wires the fixed buttons once, and OnEnable
 * rewires the VIP-dependent buttons every time the page shows.
 */
using System;
using System.IO;
using Saga;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MainPageView : MonoBehaviour
{
    [Header("Status")]
    public LevelDataValue levelDataValue;

    public LevelIDModel levelIDModel;
    public SceneControl sceneControl;

    public BoolValue VIPValue;
    public GameCfg gameCfg;

    [Header("UI Element")]
    public Button backButton;
    public Button enterButton;
    public Button settingButton;
    public Button spinButton;
    public Button skinShopBtn;
    public Button subscribeBtn;
    public Button superPackButton;

    public Text levelTitle;

    public Image user_pic;
    public Image[] stars;
    public Sprite fullStar;
    public Sprite blankStar;

    /// <summary>
    /// These subscriptions use AddTo(this), so they last until the component is destroyed and are
    /// made only once, not on each enable.
    /// </summary>
    void Awake()
    {
        backButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                BackToStartView();
            })
            .AddTo(this);
        enterButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                EnterFunction();
            })
            .AddTo(this);
        settingButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                GoToSettingView();
            })
            .AddTo(this);
        skinShopBtn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                OnSkinShopClick();
            })
            .AddTo(this);
        // The free spin button is set up only here, so after the first Awake its label and
        // visibility change only through GoToLuckyRollerView.
        FreeSpinButtonShow();
    }

    /// <summary>
    /// VIP players see the super pack button unless the SuperPackBought pref is nonzero. Other
    /// players see the subscribe button once the displayed level number reaches
    /// gameCfg.subscribeButtonUnlockLevel. Below that level subscribeBtn is left as it was.
    /// </summary>
    void SubscribeButtonShow()
    {
        if (VIPValue.prop.Value)
        {
            if (PlayerPrefs.GetInt("SuperPackBought", 0) == 0)
            {
                superPackButton.gameObject.SetActive(true);
                // This runs from OnEnable, so the click subscription ends when the page is disabled.
                superPackButton.OnClickAsObservable()
                    .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
                    .TakeUntilDisable(this)
                    .Subscribe(_ =>
                    {
                        OpenSuperPackView();
                    })
                    .AddTo(this);
            }
            else
            {
                superPackButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // This check uses the player's stored dataStore.level, not the level held in
            // levelDataValue.
            if (levelIDModel.GetLevelUIID(DataManager.Instance.dataStore.level) >= gameCfg.subscribeButtonUnlockLevel)
            {
                subscribeBtn.gameObject.SetActive(true);
                subscribeBtn.OnClickAsObservable()
                    .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
                    .TakeUntilDisable(this)
                    .Subscribe(_ =>
                    {
                        OpenShopView();
                    })
                    .AddTo(this);
            }
        }
    }

    void OpenSuperPackView()
    {
        sceneControl.viewValue.SetView(ViewType.SuperPackPopUpView);
    }

    void FreeSpinButtonShow()
    {
        if (DataManager.Instance.loginStore.freeSpinTimes > 0)
        {
            // Child 2 of the spin button holds the Text label; for example, 3 remaining spins
            // gives "Daily Video Left:3".
            spinButton.transform.GetChild(2).GetComponent<Text>().text = "Daily Video Left:" + DataManager.Instance.loginStore.freeSpinTimes;
            spinButton.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
                .Subscribe(_ =>
                {
                    GoToLuckyRollerView();
                })
                .AddTo(this);
        }
        else
        {
            spinButton.gameObject.SetActive(false);
        }
    }

    void OpenShopView()
    {
        sceneControl.viewValue.SetView(ViewType.ShopView);
    }

    /// <summary>
    /// Opens the roller view and spends one free spin, then either refreshes the label or hides the
    /// button once the count reaches zero.
    /// </summary>
    void GoToLuckyRollerView()
    {
        sceneControl.viewValue.SetView(ViewType.LuckyRollerView);
        DataManager.Instance.loginStore.SubFreeSpinTimes();
        if (DataManager.Instance.loginStore.freeSpinTimes > 0)
        {
            spinButton.transform.GetChild(2).GetComponent<Text>().text = "Daily Video Left:" + DataManager.Instance.loginStore.freeSpinTimes;
        }
        else
        {
            spinButton.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        LoadPictureByIO();
        levelTitle.text = "LEVEL " + levelIDModel.GetLevelUIID(levelDataValue.prop.Value.levelID);
        ShowStarScore(levelDataValue.prop.Value);
        SubscribeButtonShow();
    }

    void GoToSettingView()
    {
        sceneControl.viewValue.SetView(ViewType.SettingView);
    }

    void OnSkinShopClick()
    {
        sceneControl.viewValue.SetView(ViewType.SkinShopView);
    }

    void BackToStartView()
    {
        // Plays the AudioSource on child 1 of the object tagged Audio before hiding this page.
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
        sceneControl.viewValue.SetView(ViewType.StartView);
    }

    void EnterFunction()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(2).GetComponent<AudioSource>().Play();
        // Analytics are reported only when an AnalyticSaga instance exists; the scene switch
        // happens either way.
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.EnterNormalLevel(levelDataValue.prop.Value.levelID);
        }

        sceneControl.SwitchScene("Game", ViewType.DrawingGame);
        sceneControl.gameStatus.gameState.Value = GameState.WaitToStart;
    }

    /// <summary>
    /// Looks for a PNG under persistentDataPath whose name includes the level id. If there is none,
    /// user_pic keeps its current sprite and visibility.
    /// </summary>
    void LoadPictureByIO()
    {
        String savePath = Application.persistentDataPath + "/onMobileSavedScreen" + levelDataValue.prop.Value.levelID + ".png";
        if (File.Exists(savePath))
        {
            using FileStream fs = new FileStream(savePath, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            Byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, (Int32) fs.Length);
            // The screen size given here does not last, because LoadImage resizes the texture to
            // the PNG's own dimensions. That is why the sprite rect reads the width and height
            // after loading.
            Texture2D texture2d = new Texture2D(Screen.width, Screen.height);
            texture2d.LoadImage(bytes);
            user_pic.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(.5f, .5f));

            fs.Close();
            fs.Dispose();

            user_pic.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the first num star images with fullStar and the rest with blankStar, and expects num
    /// from 0 to 3 and at least three stars. For example, with num 1, stars[0] becomes full, then i
    /// runs 2 and 1 and blanks stars[1] and stars[2].
    /// </summary>
    private void ShowStarScore(LevelData levelData)
    {
        int num = levelData.Ink2Star(DataManager.Instance.starStore.GetInkUsed(levelData.levelID));
        for (int i = 0; i < num; i++)
        {
            stars[i].sprite = fullStar;
        }

        for (int i = 3 - num; i > 0; i--)
        {
            stars[3 - i].sprite = blankStar;
        }
    }
}
