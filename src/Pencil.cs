/*
 * Shows the pencil sprite only while isDrawing is true and updates it on every change.
 */
using UnityEngine;
using UniRx;
public class Pencil : MonoBehaviour
{
	public BoolValue isDrawing;
	private void Awake()
	{
		isDrawing.prop.Subscribe(_ => { ShowPencil(); }).AddTo(this);
	}

	private void ShowPencil()
	{
		transform.GetComponent<SpriteRenderer>().enabled = isDrawing.prop.Value;
	}

}
