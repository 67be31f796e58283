/*
 * Manages the level editor's player and allows only one. Clone creates it and stores its
 * PlayerOperation in the static player, and refuses further copies with a hint. PlayerInit places
 * the player from the loaded level data, and Release clears both statics.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    public class PlayerManager : BaseInteractiveItemManager<PlayerOperation>
    {
        public static PlayerManager instance;
        public static PlayerOperation player;
        protected override void Start()
        {
            base.Start();
            instance = this;
        }

        /// <summary>
        /// Places the ball of the level in levelDataValue, when it has one.
        /// </summary>
        public void PlayerInit()
        {
            Saga.PlayerData info = DataManager.Instance.levelDataValue.prop.Value.player;
            if (null != info)
            {
                GameObject go = CloneItem(items[0].name);
                go.transform.position = info.position;
                go.GetComponent<PlayerOperation>().SetLayer(info.layer);
            }
        }
        
        protected override GameObject Clone(GameObject clone ,Transform parent)
        {
            // player stays set until Release, so this check blocks every clone after the first and
            // they return null.
            if (null == player)
            {
                GameObject go = base.Clone(clone, parent);
                player = go.GetComponent<PlayerOperation>();
                return go;
            }
            else
            {
                LevelEditorManager.instance.ShowHint("不能创建多个Player");
            }

            return null;
        }

        protected override void Release()
        {
            instance = null;
            player = null;
        }
    }
}
