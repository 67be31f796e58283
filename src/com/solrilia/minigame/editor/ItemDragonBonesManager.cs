/*
 * Palette manager for the DragonBones goods prefabs. It loads them from Resources, builds the base
 * palette, and exposes itself through a static instance that is cleared on destroy.
 */
using System.Linq;
using UnityEngine;
namespace com.solrilia.minigame.editor
{
    public class ItemDragonBonesManager : BaseInteractiveItemManager<ItemOperation>
    {
        public static ItemDragonBonesManager instance;
        void Awake()
        {
            instance = this;
        }
        protected override void Start()
        {
            //由于创建物体的时候是从资源中克隆出来的一份物体，所以这里只能是资源下的路径
            items = Resources.LoadAll<GameObject>("perfabs/goods_db/").ToList();
            base.Start();
        }

        protected override void Release()
        {
            instance = null;
        }

    }
}
