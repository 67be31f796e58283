/*
 * Palette manager for the plain goods prefabs. Besides building the palette, it lets the P key
 * flip the physical flag of the current selection when that object has an ItemOperation.
 */
using UnityEngine;
using System.Linq;
namespace com.solrilia.minigame.editor
{
    public class ItemManger : BaseInteractiveItemManager<ItemOperation>
    {
        public static ItemManger instance;
        [SerializeField]
        ItemDragonBonesManager itemdbManager;
        void Awake()
        {
            instance = this;
        }
        protected override void Start()
        {
            //由于创建物体的时候是从资源中克隆出来的一份物体，所以这里只能是资源下的路径
            items = Resources.LoadAll<GameObject>("perfabs/goods/").ToList();
            base.Start();
        }

        protected override void Update()
        {
            base.Update();
            if (Input.GetKeyDown(KeyCode.P))
            {
                // The shared selection may be empty or of any operation type; nothing happens
                // without one, and the toggle only applies to an ItemOperation.
                if (null == BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect)
                {
                    return;
                }
                var item = BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect.GetComponent<ItemOperation>();
                if (null != item)
                {
                    item.mIsPhysical = !item.mIsPhysical;
                    item.PhysicalUpdateColor();
                }

            }
        }
        protected override void Release()
        {
            instance = null;
        }
    }
}
