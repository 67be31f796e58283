/*
 * Each frame, sets the sorting order from the foot point's height, so objects lower on screen draw
 * in front.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DynamicSortOrder : MonoBehaviour
{
    public SortingGroup sortingGroup;
    public SpriteRenderer sp;


    public Transform footPt;
    // Update is called once per frame
    void Update()
    {
        // Example: a foot y of 2.3 gives round(36.8) = 37, so the order is -37.
        if(sortingGroup != null)
            sortingGroup.sortingOrder = Mathf.RoundToInt(footPt.position.y * 16.0f) * -1;

        if (sp != null)
            sp.sortingOrder = Mathf.RoundToInt(footPt.position.y * 16.0f) * -1;


    }

}
