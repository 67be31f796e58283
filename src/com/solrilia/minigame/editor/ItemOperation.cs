/*
 * Component on placed items that converts itself to and from Saga.ItemInfo for saving and loading
 * layouts, and shows a physical flag. For objects tagged BasicGraphics, the flag swaps which of
 * the first two children is active. Separately, a root SpriteRenderer is tinted between a fixed
 * orange and the sprite's original color.
 */
using System;
using UnityEngine;
namespace com.solrilia.minigame.editor
{
    public class ItemOperation : BaseInteractiveItemOperation
    {
        SpriteRenderer sp;
        public bool mIsPhysical = false;
        Color isPhysical = new Color(1f, 0.717f, 0.317f);
        Color noPhysical = Color.white;

        void Awake()
        {
            sp = GetComponent<SpriteRenderer>();
            if (null != sp)
            {
                // Records the starting tint, so turning physical off restores it instead of white.
                noPhysical = sp.color;
            }
        }
        public void SetInfo(Saga.ItemInfo info)
        {
            id = info.type;
            transform.localScale = info.localScale;
            transform.localPosition = info.position;
            transform.localEulerAngles = new Vector3(0, 0, info.angleZ);
            mIsPhysical = info.isPhysical;
            SetLayer(info.sortInLayer);
            // mIsPhysical is set before this call, so the display matches the loaded flag.
            PhysicalUpdateColor();
        }
        public Saga.ItemInfo GetInfo()
        {
            Saga.ItemInfo info = new Saga.ItemInfo();
            info.type = id;
            var sp = GetComponent<SpriteRenderer>();
            var child_sp = GetComponentInChildren<SpriteRenderer>();
            // The sorting order comes from the root sprite, or else from the first child sprite;
            // with neither, sortInLayer keeps its default.
            if(null != sp)
            {
                info.sortInLayer = sp.sortingOrder;
            }
            else if (null != child_sp)
            {
                info.sortInLayer = child_sp.sortingOrder;
            }
            string itemName = this.name;
            if(itemName.Contains("(Clone)"))
            {
                // Keeps the text before the first '('. Example: "Box(Clone)" gives "Box", and "Box
                // (1)(Clone)" gives "Box " with a trailing space.
                string[] str = itemName.Split('(');
                itemName = str[0];
            }
            info.itemName = itemName;
            info.localScale = transform.localScale;
            info.position = transform.localPosition;
            // Local z rotation is stored, as SetInfo applies it, like the position and scale.
            info.angleZ = transform.localEulerAngles.z;
            info.isPhysical = mIsPhysical;
            // Saving also refreshes the display to match the current flag.
            PhysicalUpdateColor();
            return info;
        }
        public void PhysicalUpdateColor()
        {
            if(this.gameObject.tag.Equals("BasicGraphics"))
            {
                if(mIsPhysical==true)
                {
                    // Needs at least two children: child 0 is shown when the item is not physical,
                    // and child 1 when it is.
                    this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    this.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    this.gameObject.transform.GetChild(1).gameObject.SetActive(false);
                    this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }
                
            }
            // The tint applies only when Awake found a SpriteRenderer on the root, and that
            // includes BasicGraphics objects that have one.
            if (null == sp)
            {
                return;
            }
            if (mIsPhysical)
            {
                sp.color = isPhysical;
            }
            else
            {
                sp.color = noPhysical;
            }
        }
        public void TogglePhysical()
        {
            if(!mIsPhysical)
            {
                mIsPhysical = true;
            }
            else
            {
                mIsPhysical = false;
            }
            PhysicalUpdateColor();
        }
    }
}
