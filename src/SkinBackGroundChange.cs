/*
 * Reskins this object's Image with the sprite and image type of the selected item's prefab, and
 * leaves it unchanged for unknown ids.
 */
using UnityEngine.UI;

public class SkinBackGroundChange : SkinController
{
    private Image image;

    void Awake()
    {
        image = transform.GetComponent<Image>();
    }

    protected override void OnSelect( int id )
    {
        base.OnSelect(id);
        if (curCfg == null)
        {
            return;
        }
        Image result = curCfg.prefab.GetComponent<Image>();
        image.sprite = result.sprite;
        image.type = result.type;
    }
}
