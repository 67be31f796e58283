/*
 * Fills one chapter tile and opens the level chooser for it. InitItem must run first. It stores
 * the chapter ID, compares it with the saved chapter progress to pick the locked or unlocked look,
 * and sets the star, title and level-range texts. A throttled click then writes that ID into the
 * shared chapter progress value and switches the view. Unlocked tiles also show a saved PNG
 * screenshot, picked by GetShowPicLevelID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UniRx;
using System;
using System.IO;
using Saga;

public class ChapterItem : MonoBehaviour
{
    [Header("Status")]
    public UIViewValue viewValue;
    public IntValue chapterProgress;
    public StarStore starStore;
    public LevelIDModel levelIDModel;
    public LevelDataList levelDataList;

    [Header("UI Element")]
    public Button chapter_Button;
    public Transform lockImage;
    public Transform mask;
    public Text starAmount;
    public Text chapterTitle;
    public Text chapterLevelTitle;
    public Image user_pic;

    /// <summary>
    /// Stays -1 until InitItem runs, and GoTOChooseLevelView ignores clicks while it is negative.
    /// </summary>
    int _chapterID = -1;
    private void Awake()
    {
        // ThrottleFirst passes the first click and drops any more for half a second, so one tap
        // cannot switch views twice. AddTo ends the subscription along with this object.
        chapter_Button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5f)).Subscribe(_ =>{
            GoTOChooseLevelView();
        }).AddTo(this);
    }
    public void InitItem(int chapterID)
    {
        _chapterID = chapterID;
        // Chapters up to and including the saved chapter are unlocked. Scaling the lock and mask
        // to zero hides them without deactivating them.
        if (chapterID <= DataManager.Instance.dataStore.chapter)
        {
            lockImage.localScale = Vector2.zero;
            mask.localScale = Vector2.zero;
            LoadPictureByIO();
        }
        else
        {
            chapter_Button.enabled = false;
            lockImage.localScale = Vector2.one;
            mask.localScale = Vector2.one;
        }
        starAmount.text = CalculateChapterStar(chapterID);
        chapterTitle.text = "CHAPTER " + chapterID;
        chapterLevelTitle.text =GetLevelsInclude(chapterID);
    }

    void GoTOChooseLevelView()
    {
        if (_chapterID >= 0)
        {
            // The ID is written before the view switch so the level chooser reads the chosen
            // chapter.
            chapterProgress.prop.Value = _chapterID;
            viewValue.SetView(ViewType.ChooseLevelView);
        }
    }

    string CalculateChapterStar(int chapterID)
    {
        int numerator = DataManager.Instance.GetChapterStar(chapterID);
        int denominator = levelIDModel.GetChapter(chapterID).levelIDs.Length;
        // Each level is worth at most three stars, so 7 stars earned in a 5-level chapter shows
        // "7/15".
        return numerator + "/" + denominator * 3;
    }

    string GetLevelsInclude(int chapterID)  //第一关-第N关
    {
        OneChapterIDs oneChapterIDs = levelIDModel.GetChapter(chapterID);
        // Uses the UI numbers of the first and last entries, giving for example "LEVEL 1-5". The
        // chapter needs at least one level.
        int firsLevelID = levelIDModel.GetLevelUIID(oneChapterIDs.levelIDs[0]);
        int lastLevelID = levelIDModel.GetLevelUIID(oneChapterIDs.levelIDs[oneChapterIDs.levelIDs.Length - 1]);
        return "LEVEL " + firsLevelID + "-" + lastLevelID;
    }
    
    void LoadPictureByIO()
    {
        string path = Application.persistentDataPath + "/onMobileSavedScreen" + GetShowPicLevelID() + ".png";
        if (File.Exists(path))
        {
            using FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            fileStream.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, (int)fileStream.Length);
            // LoadImage resizes the texture to the PNG's own size, so the sprite rect follows the
            // loaded image, not the screen.
            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.LoadImage(bytes);
            user_pic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            fileStream.Close();
            fileStream.Dispose();
            user_pic.gameObject.SetActive(true);
        }
    }

    int GetShowPicLevelID()  /* 选解锁的 */
    {
        int showLevelID = 0;
        OneChapterIDs oneChapterIDs = levelIDModel.GetChapter(_chapterID);
        if (oneChapterIDs != null)
        {
            // A chapter before the saved one is finished, so the picture for its last level is
            // shown.
            if (_chapterID < DataManager.Instance.dataStore.chapter)
                showLevelID = oneChapterIDs.levelIDs[oneChapterIDs.levelIDs.Length - 1];
            else
            {
                // From the second level on, each unlocked level sets the result to the level
                // before it, and the first locked level stops the scan. With levels 10, 11 and 12
                // where only 12 is locked, the result is 10. Levels with no data are skipped, and
                // if the second level is locked the result stays 0.
                for (int i = 1; i < oneChapterIDs.levelIDs.Length; i++)
                {
                    LevelData levelData = levelDataList.GetLevelData(oneChapterIDs.levelIDs[i]);
                    if (levelData != null)
                    {
                        if (levelData.IsLock(DataManager.Instance.dataStore.level))
                            break;
                        showLevelID = oneChapterIDs.levelIDs[i - 1];
                    }
                }
            }
        }
        return showLevelID;
    }
}
