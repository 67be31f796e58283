/*
 * Chapter selection screen. On wake it builds one chapter item per entry in levelIDModel.chapters
 * under content and wires a throttled back button. Each time it is enabled it refreshes the earned
 * and possible star totals. Going back plays a click sound, hides this view and asks viewValue to
 * show the main page.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ChooseChapterView : MonoBehaviour
{
    [Header("Status")]
    public UIViewValue viewValue;
    public LevelIDModel levelIDModel;

    [Header("UI Element")]
    public Button back_Button;
    public Text starInTotal;
    public Transform content;
    public GameObject chapterItem;

    private void Awake()
    {
        // ThrottleFirst drops clicks within 0.5 s of an accepted one, so a double tap navigates
        // only once.
        back_Button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5f))
       .Subscribe(_ =>
           {
               BackToMainPageView();
           }).AddTo(this);

        CreateChapterItem();
    }
    private void OnEnable()
    {
        starInTotal.text = CalculateStarInTotal();
    }

    void BackToMainPageView()
    {
		// Plays the AudioSource on the second child of the object tagged Audio.
		GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
        viewValue.SetView(ViewType.MainPageView);
    }

    void CreateChapterItem()
    {

        for (int i = 0; i < levelIDModel.chapters.Length; i++)
        {
            OneChapterIDs tmpChapter = levelIDModel.chapters[i];

            GameObject item = Instantiate(chapterItem);

            item.name = "Chapter" + tmpChapter.chapterID;

            item.transform.SetParent(content);

            // SetParent keeps world scale by default, so the scale is reset to one under the
            // content parent.
            item.transform.localScale = Vector2.one;
            item.transform.GetComponent<ChapterItem>().InitItem(tmpChapter.chapterID);
        }
    }

    string CalculateStarInTotal()
    {
        int got = 0;
        int total = 0;


        for (int i = 0; i < levelIDModel.chapters.Length; i++)
        {
            OneChapterIDs tmpChapter = levelIDModel.chapters[i];

            got += DataManager.Instance.GetChapterStar(tmpChapter.chapterID);
            // Each level is worth three stars, so a chapter of 10 levels adds 30; for example, 12
            // stars earned out of 30 gives "12/30".
            total += levelIDModel.GetChapter(tmpChapter.chapterID).levelIDs.Length * 3;
        }

        return got + "/" + total;
    }


}
