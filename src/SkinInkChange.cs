/*
 * Gives the DrawingSprite on this object the selected item's prefab as its path.
 */
using Saga.draw;

public class SkinInkChange : SkinController
{
    protected override void OnSelect(int id)
    {
        base.OnSelect(id);
        if (curCfg == null)
        {
            return;
        }
        transform.GetComponent<DrawingSprite>().path = curCfg.prefab;
    }
}
