/*
 * Once at start, sets the order of each active sprite renderer in this hierarchy on the Default
 * layer from its own height, as -round(y*16).
 */
using UnityEngine;

public class StaticSortOrder : MonoBehaviour
{
    void Start()
    {
        foreach (SpriteRenderer o in GetComponentsInChildren<SpriteRenderer>())
        {
            if (o.sortingLayerName == "Default")
            {
                o.sortingOrder = Mathf.RoundToInt(o.transform.position.y * 16.0f) * -1;
            }

        }


    }
}
