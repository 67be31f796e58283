/*
 * Sets this object's scale to the reference canvas scaler's scale times 100 at start, also in edit
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Native2DLayerScaler : MonoBehaviour {
    public CanvasScaler referenceCanvas;

	// Use this for initialization
	void Start () {
        if (referenceCanvas)
        {
            transform.localScale = referenceCanvas.transform.localScale*100;
        }
	}
}
