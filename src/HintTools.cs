/*
 * Draws a level's hint lines and animates a finger sprite along them. ShowHint(LineData)
 * instantiates the line prefab with its own material copy, copies the points into its LineRenderer
 * and records it in hintRootLine. OnHintClick starts a coroutine that draws each line in turn,
 * runs the finger over it and waits one second before the next. Every finger sequence is tagged
 * "hint", so Clear can kill the sequences and then destroy the recorded lines.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintTools : MonoBehaviour
{
	public static HintTools Instance;
	public GameObject linePrefab;
	public GameObject spriteFinger;
	public LevelDataValue levelDataValue;
	public List<LineRenderer> hintRootLine = new List<LineRenderer>();
	private void Awake()
	{
		Instance = this;
	}

	public void ShowHint(Saga.LevelData levelData)
	{
		int index = 0;
		hintRootLine = new List<LineRenderer>();
		foreach (Saga.LineData line in levelData.linesData)
		{
			var go = ShowHint(line);
			if (null != go)
			{
				// index advances only for lines actually created, so names stay consecutive when a
				// null line is skipped.
				go.name = "hintLine_" + index++;
			}
		}
	}

	public void OnHintClick()
	{
		StartCoroutine(ShowHintCoroutine());
	}

	IEnumerator ShowHintCoroutine()
	{
		int hintCount = 0;
		Saga.LevelData levelData = levelDataValue.prop.Value;
		while (hintCount < levelData.linesData.Count)
		{
			Saga.LineData line = levelData.linesData[hintCount];
			ShowHint(line);
			// A 1 s finger run matches the 1 s wait below, so each line's animation ends before
			// the next one starts.
			AnimFollowHint(line.points.ToArray(),1f);
			// The clamp keeps hintCount within the line count; the loop ends once every line has
			// been shown.
			hintCount = Mathf.Clamp(hintCount + 1, 0, levelData.linesData.Count);
			yield return new WaitForSeconds(1f);
		}
	}

	public GameObject ShowHint(Saga.LineData line)
	{
		if (null == line)
			return null;
		GameObject lineObj = Instantiate(linePrefab);
		//使线段材质可以动态修改TileScale
		lineObj.GetComponent<Renderer>().material = new Material(lineObj.GetComponent<Renderer>().material);
		lineObj.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(4f, 1f));

		lineObj.transform.SetParent(this.transform);
		LineRenderer lineRenderer = lineObj.GetComponent<LineRenderer>();
		List<Vector3> points = new List<Vector3>();
		foreach (Vector2 point in line.points)
		{
			// Vector2 converts implicitly to Vector3 with z set to 0.
			points.Add(point);
		}
		lineRenderer.positionCount = line.points.Count;
		lineRenderer.SetPositions(points.ToArray());
		hintRootLine.Add(lineRenderer);
		return lineObj;
	}

	/// <summary>
	/// Trims the path by percentage. With 10 points, startPercent 0.2 and endPercent 0.75, the
	/// indices run from floor(2)=2 up to ceil(7.5)=8 exclusive, so points 2–7 are used. If start is
	/// not below end after clamping, the whole path is used.
	/// </summary>
	public void AnimFollowHint(Vector2[] path, float duration = 2f, int loops = 1, float startPercent = 0f, float endPercent = 1f)
	{
		//先显示点到手
		spriteFinger.SetActive(true);
		List<Vector3> path_ = new List<Vector3>();
		//裁剪出需要的路线
		//每根线的长度 按照顶点数来刻画
		int startIndex = 0;
		int endIndex = path.Length;
		startPercent = Mathf.Clamp(startPercent, 0, 1);
		endPercent = Mathf.Clamp(endPercent, 0, 1);
		if (startPercent < endPercent)
		{
			startIndex = Mathf.FloorToInt(path.Length * startPercent);
			endIndex = Mathf.CeilToInt(path.Length * endPercent);
		}
		for (int i = startIndex; i < endIndex; i++)
		{
			path_.Add(path[i]);
		}

		spriteFinger.transform.localScale = Vector3.one * 0.65f;
		SpriteRenderer sprite = spriteFinger.GetComponent<SpriteRenderer>();
		sprite.color = new Color(1, 1, 1, 0);

		// The trimmed path needs at least one point, or this indexing throws.
		spriteFinger.transform.position = path_[0];

		Sequence seq = DOTween.Sequence();
		seq.SetId("hint");
		seq.Append(sprite.DOFade(1f, 0.2f));
		seq.Append(spriteFinger.transform.DOPath(path_.ToArray(), duration - 0.2f, PathType.Linear, PathMode.Full3D));
		// The fade-out overlaps the last 0.2 s of the path. With duration 1, the sprite fades in
		// from 0 to 0.2, moves from 0.2 to 1.0 and fades out from 0.8 to 1.0.
		seq.Insert(duration - 0.2f, sprite.DOFade(0, 0.2f));
		seq.SetLoops(loops);
		// Runs on unscaled time, so the hint keeps playing while Time.timeScale is 0.
		seq.SetUpdate(true);
	}

	private void ClearAnimObj()
	{
		spriteFinger.SetActive(false);
		// Kills every tween with the id "hint", which covers all sequences from AnimFollowHint.
		DOTween.Kill("hint");
	}

	public void Clear()
	{
		ClearAnimObj();
		foreach (LineRenderer line in hintRootLine)
		{
			if (null != line)
				Destroy(line.gameObject);
		}
		hintRootLine.Clear();
	}
}
