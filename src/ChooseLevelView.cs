/*
 * Level selection screen for the chapter held in chapterProgress. Each time it is enabled, it
 * restores the scroll position saved in Awake and refreshes the title and star count. It reuses a
 * pooled list of level items: it instantiates items only when the chapter needs more than already
 * exist, hides the extras and initializes each visible one with its LevelData. The back button
 * plays a click, asks viewValue for the chapter view and hides this view.
 */
using System;
using System.Collections.Generic;
using Saga;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class ChooseLevelView : MonoBehaviour
{
	[Header("Status")]
	public UIViewValue viewValue;
	public LevelIDModel levelIDModel;
	public LevelDataList levelDataList;
	public IntValue chapterProgress;

	[Header("UI Element")]
	public Button back_button;
	public Text ChapterStar_text;
	public Text choose_title_text;
	public RectTransform content;
	public GameObject levelItem;

	/// <summary>
	/// Content position captured in Awake, so every opening starts from the same scroll position.
	/// </summary>
	private Vector2 originContentTransform;
	/// <summary>
	/// Only grows; items persist across enables and chapters and are shown or hidden as needed.
	/// </summary>
	private List<GameObject> levelItemsList = new List<GameObject>();

	private void Awake()
	{
		back_button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5f))
		.Subscribe(_ =>
		{
			GoBackToChooseChapterView();
		}).AddTo(this);

		originContentTransform = content.anchoredPosition;
	}

	private void OnEnable()
	{
		ChapterStar_text.text = CalculateChapterStar(chapterProgress.prop.Value);
		choose_title_text.text = "CHAPTER " + chapterProgress.prop.Value;
		content.anchoredPosition = originContentTransform;
		CreateLevelItem();
	}

	void GoBackToChooseChapterView()
	{
		GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
		viewValue.SetView(ViewType.ChooseChapterView);
		gameObject.SetActive(false);
	}

	void CreateLevelItem()
	{
		OneChapterIDs chapter = levelIDModel.GetChapter(chapterProgress.prop.Value);

		if (null != chapter)
		{
			// Items are added when a chapter has more levels than were built so far; the ones
			// beyond this chapter's levels are hidden.
			if (levelItemsList.Count < chapter.levelIDs.Length)
			{
				for (int i = levelItemsList.Count; i < chapter.levelIDs.Length; i++)
				{
					GameObject item = Instantiate(levelItem);
					item.name = "LevelItem" + (i + 1);
					item.transform.SetParent(content);
					item.transform.localScale = Vector2.one;
					levelItemsList.Add(item);
				}
			}

			for (int i = 0; i < levelItemsList.Count; i++)
			{
				// Example: with a pool of 12 and a chapter of 8 levels, items 0–7 are shown and
				// 8–11 are hidden.
				levelItemsList[i].SetActive(i < chapter.levelIDs.Length);
			}
			for (int i = 0; i < chapter.levelIDs.Length; i++)
			{
				int leveID = chapter.levelIDs[i];
				LevelData levelData = levelDataList.GetLevelData(leveID);

				// Item i shows the level whose ID is the chapter's i-th entry.
				levelItemsList[i].transform.GetComponent<LevelItem>().InitItem(levelData);
			}

		}
	}

	string CalculateChapterStar(int chapterID)
	{
		int got = DataManager.Instance.GetChapterStar(chapterID);

		OneChapterIDs chapter = levelIDModel.GetChapter(chapterID);
		int total = chapter.levelIDs.Length;

		// The multiplication binds before concatenation, so 5 levels with 9 stars gives "9/15".
		return got + "/" + total * 3;
	}






}
