/*
 * Fills one level tile and starts that level. InitItem sets the locked look from saved progress,
 * marks the last played level, shows the UI level number, draws up to three stars from the ink
 * used, and loads or clears a saved screenshot. A throttled click stores the level as the selected
 * one, reports analytics, sets the game state to WaitToStart and loads the "Game" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System;
using DG.Tweening;
using TMPro;
using System.IO;
using System.Runtime.CompilerServices;
using Saga;

public class LevelItem : MonoBehaviour
{
    [Header("Status")]
    public SceneControl sceneControl;
    public LevelDataValue levelDataValue;

    LevelData levelData;

    [Header("UI Element")]
    public Text levelTitle;
    public Button page_btn;
    public Image user_pic;
    public Image[] stars;
    public Sprite fullStar;
    public Sprite blankStar;
    public Transform mask,lockImage;
    public Transform lastPlay;

    private void Awake()
    {
        // Extra clicks within half a second of an accepted one are dropped, so a level is not
        // entered twice.
        page_btn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5f)).Subscribe(_ => {
            EnterGame();
        }).AddTo(this);
    }

    public void InitItem(LevelData levelData)
    {
        this.levelData = levelData;
        // Both branches set the button and the overlays, so a reused tile never keeps an earlier
        // level's lock state.
        if (levelData.IsLock(DataManager.Instance.dataStore.level))
        {
            page_btn.enabled = false;
            mask.localScale = Vector2.one;
            lockImage.localScale = Vector2.one;
        }
        else
        {
            page_btn.enabled = true;
            mask.localScale = Vector2.zero;
            lockImage.localScale = Vector2.zero;
        }
        // Shows the marker only when this tile matches the currently selected level data. That
        // value must already be set.
        if(levelData.levelID != levelDataValue.prop.Value.levelID)
            lastPlay.localScale = Vector3.zero;  //关卡不是上次ID时 取消显示LastPlay
         else    
            lastPlay.localScale = Vector3.one;

        levelTitle.text = "LEVEL " + DataManager.Instance.levelIDModel.GetLevelUIID(levelData.levelID);
        ShowStarScore(levelData);
        LoadPictureByIO();
    }

    void EnterGame()
    {
        // Plays the AudioSource on the third child of the object tagged "Audio".
        GameObject audio = GameObject.FindWithTag("Audio").transform.GetChild(2).gameObject;
        audio.GetComponent<AudioSource>().Play();

        // Set first because the analytics calls below read the level ID back from the selected
        // value.
        levelDataValue.prop.Value = levelData;
        
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.EnterNormalLevel(levelDataValue.prop.Value.levelID);
            if (DataManager.Instance.starStore.IsLevelFirstEnter(DataManager.Instance.levelDataValue.prop.Value.levelID))
            {
                AnalyticSaga.Instance.FirstEnterNormalLevel(DataManager.Instance.levelDataValue.prop.Value.levelID);
            }
        }

        // The state is set before the scene switch so the game scene starts in WaitToStart.
        sceneControl.gameStatus.gameState.Value = GameState.WaitToStart;
        sceneControl.SwitchScene("Game", ViewType.DrawingGame, false);
    }

    void LoadPictureByIO()
    {
        string path = Application.persistentDataPath+ "/onMobileSavedScreen" + levelData.levelID + ".png";
        if (File.Exists(path))
        {
            using FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            fileStream.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, (int)fileStream.Length);
            // LoadImage replaces these placeholder dimensions with the PNG's own size.
            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.LoadImage(bytes);
            user_pic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width,tex.height), new Vector2(0.5f, 0.5f));
            fileStream.Close();
            fileStream.Dispose();
            user_pic.gameObject.SetActive(true);
        }
        else
        {
            // Cleared and hidden so a reused tile does not show another level's picture.
            user_pic.sprite = null;
            user_pic.gameObject.SetActive(false);
        }
    }

    void ShowStarScore(LevelData levelData)
    {
        // starCount must be 0 to 3 and stars must hold at least three images.
        int starCount = levelData.Ink2Star(DataManager.Instance.starStore.GetInkUsed(levelData.levelID));
        for (int i = 0; i < starCount; i++)
        {
            stars[i].sprite = fullStar;
        }
        // Blanks indices starCount to 2. For starCount 1, j runs 2 then 1, setting stars[1] and
        // stars[2].
        for (int j = 3 - starCount; j > 0; j--)
        {
            stars[3 - j].sprite = blankStar;
        }
    }
}
