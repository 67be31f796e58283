/*
 * Picks the rectangle a UI effect is mapped over: the graphic's RectTransform rect, a fixed unit
 * rect for per-character mapping, or the bounding box of the mesh vertices. It can then stretch
 * one side to match a given aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
	/// <summary>
	/// Effect area extensions.
	/// </summary>
	public static class EffectAreaExtensions
	{
		private static readonly Rect rectForCharacter = new Rect(0, 0, 1, 1);

		/// <summary>
		/// Gets the rect for effect. (PosX, PosY, SizeX, SizeY)
		/// </summary>
		/// <param name="area">Area.</param>
		/// <param name="graphic">Graphic.</param>
		/// <param name="aspectRatio">Aspect ratio.</param>
		public static Rect GetEffectArea(this EffectArea area, VertexHelper vh, Graphic graphic, float aspectRatio = -1)
		{
			Rect result = new Rect();

			switch (area)
			{
				case EffectArea.RectTransform:
					result = graphic.rectTransform.rect;
					break;

				case EffectArea.Character:
					result = rectForCharacter;
					break;

				case EffectArea.Fit:
					// Get min max.
					UIVertex v = new UIVertex();
					// The bounds start inverted so the first vertex sets them. With no vertices
					// they stay at MaxValue and MinValue.
					result.xMin = result.yMin = float.MaxValue;
					result.xMax = result.yMax = float.MinValue;
					for (int i = 0; i < vh.currentVertCount; i++)
                    {
                        vh.PopulateUIVertex(ref v, i);
                        result.xMin = Mathf.Min(result.xMin, v.position.x);
                        result.yMin = Mathf.Min(result.yMin, v.position.y);
                        result.xMax = Mathf.Max(result.xMax, v.position.x);
                        result.yMax = Mathf.Max(result.yMax, v.position.y);
                    }
					break;

				default:
					result = graphic.rectTransform.rect;
					break;
			}
			// A ratio of zero or less, including the default -1, leaves the rect as found.
			if(0f < aspectRatio)
			{
				// The shorter side is derived from the longer one. For example, 100x200 with ratio
				// 2 becomes 400x200, and 200x100 with ratio 2 becomes 200x100.
				if(result.width < result.height)
				{
					result.width = result.height * aspectRatio;
				}
				else
				{
					result.height = result.width / aspectRatio;
				}
			}
			return result;
		}
	}
}
