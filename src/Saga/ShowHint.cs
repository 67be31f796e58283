/*
 * Shows the current level's hint lines as spheres. For each line it creates an empty object named
 * line_i at the line's position and parents one sphere per point, tinted hintColor. Sphere
 * positions are set in world space after parenting, so the parent's position does not offset them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// 关卡编辑器中打印提示线 主要用于代码调用
	/// </summary>
	public class ShowHint : MonoBehaviour
	{
		public Color hintColor;
		public LevelDataValue levelDataValue;

		private void OnClickShowHintBtn()
		{
			LevelData levelData_ = levelDataValue.prop.Value;
			{
				Transform tmpLine;
				for (int i = 0; i < levelData_.linesData.Count; i++)
				{
					tmpLine = new GameObject("line_" + i).transform;
					tmpLine.position = levelData_.linesData[i].position;
					List<Vector2> linpoints = levelData_.linesData[i].points;
					for (int j = 0; j < linpoints.Count; j++)
					{
						GameObject hint_ = GameObject.CreatePrimitive(PrimitiveType.Sphere);
						hint_.transform.SetParent(tmpLine);
						hint_.transform.position = linpoints[j];
						hint_.GetComponent<Renderer>().material.color = hintColor;
					}
				}
			}
		}

	}
}
